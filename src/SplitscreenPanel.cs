// The split-screen panel of the menu: Play starts a game for two on one keyboard, Back returns to the menu.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SplitscreenPanel : MonoBehaviour
{
	public Animator thisAnimator;
	public MyButton playButton;

	Selectable lastSelected;

	public void Show()
	{
		GUIManager.Instance.StateMenu = StateMenu.inSplitscreen;
		lastSelected = InputHandlerManager.Instance.LastSelected;
		thisAnimator.ResetTrigger("hide_popup");
		thisAnimator.SetTrigger("show_popup");
		StartCoroutine(Delay(playButton));
	}

	void Hide()
	{
		GUIManager.Instance.StateMenu = StateMenu.inMain;
		thisAnimator.ResetTrigger("show_popup");
		thisAnimator.SetTrigger("hide_popup");
	}

	public void OnPlay()
	{
		StopAllCoroutines();
		Hide();
		GUIManager.Instance.PressButtonPlaySplitScreen();
	}

	public void OnBack()
	{
		GUIManager.Instance.PlayAudioTapButton();
		Hide();
		StartCoroutine(Delay(lastSelected));
	}

	IEnumerator Delay(Selectable button)
	{
		GameManager.Instance.DisableInput();
		InputHandlerManager.Instance.SetSelectedGameObject(button);
		yield return new WaitForSeconds(0.3f);
		GameManager.Instance.EnableInput();
	}

	void Update()
	{
		if(GameManager.Instance.IsInputEnabled && GUIManager.Instance.StateMenu == StateMenu.inSplitscreen) {
			HandleInput();
		}
	}

	void HandleInput()
	{
		if(InputHandlerManager.Instance.BackPressed()) {
			GUIManager.Instance.HideCursor();
			OnBack();
			return;
		}

		InputHandlerManager.Instance.HandleInput();
	}
}
