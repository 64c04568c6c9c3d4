// The statistics popup: the save's stats; Back returns to the menu or the end panel it was opened from.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StatisticPanel : MonoBehaviour
{
	public Animator thisAnimator;
	public MyButton backButton;
	public Text textPlays;
	public Text textDeaths;
	public Text textHits;
	public Text textWins;
	public Text textOnlineMatches;
	public Text textBestScore;
	public Text textBestTime;
	public Text textLevel;

	bool isVisible;
	bool isInput;
	Selectable lastSelected;

	public void Show()
	{
		GameManager.Instance.DisableInput();
		isVisible = true;
		lastSelected = InputHandlerManager.Instance.LastSelected;

		System.TimeSpan bestTime = System.TimeSpan.FromMilliseconds(S.bestTimeGameplay);
		textPlays.text = SaveManager.GetULongValue(ULongKeys.TotalPlays).ToString();
		textDeaths.text = SaveManager.GetULongValue(ULongKeys.TotalDeaths).ToString();
		textHits.text = SaveManager.GetULongValue(ULongKeys.TotalHits).ToString();
		textWins.text = SaveManager.GetULongValue(ULongKeys.TotalWins).ToString();
		textOnlineMatches.text = SaveManager.GetULongValue(ULongKeys.TotalMultiPlays).ToString();
		textBestScore.text = S.bestCounterStrokesGameplay.ToString();
		textBestTime.text = string.Format("{0}:{1:00}", (int)bestTime.TotalMinutes, bestTime.Seconds);
		textLevel.text = SaveManager.GetCurrentLevel().ToString();

		thisAnimator.ResetTrigger("hide_popup");
		thisAnimator.SetTrigger("show_popup");
		InputHandlerManager.Instance.SetSelectedGameObject(backButton);
		StopCoroutine("Delay");
		StartCoroutine("Delay");
	}

	public void OnBack()
	{
		if(!isVisible) {
			return;
		}

		isVisible = false;
		isInput = false;
		GUIManager.Instance.PlayAudioTapButton();
		thisAnimator.ResetTrigger("show_popup");
		thisAnimator.SetTrigger("hide_popup");
		InputHandlerManager.Instance.SetSelectedGameObject(lastSelected);
		StopCoroutine("Delay");
		StartCoroutine("Delay");
	}

	// Input of the panel behind waits while this one is visible; each change waits 0.3 s so one key press is not read twice.
	IEnumerator Delay()
	{
		yield return new WaitForSeconds(0.3f);
		isInput = isVisible;

		if(!isVisible) {
			GameManager.Instance.EnableInput();
		}
	}

	void Update()
	{
		if(isInput) {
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
