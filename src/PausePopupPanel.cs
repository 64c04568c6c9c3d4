/*
 * Runs the in-game pause popup. Show turns input off, selects the play button, starts the show
 * animation, fades the music and turns input back on after 0.33 s, once the panel counts as
 * visible. Hide clears that flag, starts the hide animation and fades the music back in. Input is
 * read only while visible, paused and in a single game.
 */
using UnityEngine;
using System.Collections;

public class PausePopupPanel : MonoBehaviour 
{	
	public MyButton playButton;
	public Animator animatorPanelPopupPause;

	bool isVisible;
	
	public void Show()
	{
		GameManager.Instance.DisableInput();		
		InputHandlerManager.Instance.SetSelectedGameObject(playButton);
		
		// The opposite trigger is cleared so that a pending hide can't fire after the show.
		animatorPanelPopupPause.ResetTrigger("hide_popup");
		animatorPanelPopupPause.SetTrigger("show_popup");

		AudioManager.Instance.FadeOutMusicVolume();
		
		StartCoroutine("OnShow");		
	}

	private IEnumerator OnShow()
	{
		yield return new WaitForSeconds (0.33f);
		
		isVisible = true;
		
		GameManager.Instance.EnableInput();
	}
	
	public void Hide()
	{
		// Clearing the flag first stops Update from reading input while the popup hides.
		isVisible = false;

		animatorPanelPopupPause.ResetTrigger("show_popup");
		animatorPanelPopupPause.SetTrigger("hide_popup");

		AudioManager.Instance.FadeInMusicVolume();
	}
	
	public void OnButtoPlay()
	{
		GUIManager.Instance.PressButtonPauseInGame(false);
	}
	
	public void OnButtonQuit()
	{
		GUIManager.Instance.PlayAudioTapButton();
		Hide();
		GUIManager.Instance.pauseManager.PressButtonHome();
	}

	// Leaves the game for the main menu from any mode; online it also leaves the match and the lobby.
	public void PressButtonHome()
	{
		if (S.GameMode == GameMode.Online)
		{
			MultiplayerManager.Instance.ExitFromGame();
			MultiplayerManager.Instance.LeaveLobby(true);
		}

		GameManager.Instance.HideGameOver();
		GameManager.Instance.OnGameOverHide();
		AudioManager.Instance.ResetMusicPitch();
		GUIManager.Instance.ShowMenu(true);
	}
	
	void Update()
	{
		if (GameManager.Instance.IsInputEnabled && 
			isVisible && 
			GUIManager.Instance.StateGame == StateGame.isPause &&
			S.GameMode == GameMode.Single)
		{
			HandleInput();
		}
	}

	protected void HandleInput()
	{
		// Back acts like the play button and resumes the game.
		if (InputHandlerManager.Instance.BackPressed())
		{
			GUIManager.Instance.HideCursor();
			OnButtoPlay();
			return;
		}

		InputHandlerManager.Instance.HandleInput();
	}
}
