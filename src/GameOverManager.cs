/*
 * Shows the end-of-game screen for the current mode. ShowGameOver locks the state and starts a
 * coroutine that stamps the end time and waits 1.2 s. It then switches to inGameOver, prepares the
 * panel data, notifies GameManager and shows the matching panel at the end of the frame.
 */
using UnityEngine;
using System.Collections;

public class GameOverManager : MonoBehaviour 
{
	public GUIManager guiManager;
	public SingleEndPanel singleEndPanel;
	public LocalEndPanel localEndPanel;
	public OnlineEndPanel onlineEndPanel;

	public void HideGameOver()
	{
		switch(S.GameMode) 
		{
			case GameMode.Single: singleEndPanel.Hide(); break;
			case GameMode.Local: localEndPanel.Hide(); break;
			case GameMode.Online: onlineEndPanel.Hide(); break;
		}
	}

	public void ShowGameOver() 
	{
		guiManager.StateGame = StateGame.isLock;
		StartCoroutine(IEShowBadToolOrTime());
	}

	IEnumerator IEShowBadToolOrTime() {
		S.timeEndGameplay = System.DateTime.Now;

		yield return new WaitForSeconds(1.2f);

		guiManager.StateGame = StateGame.inGameOver;
		OnShowGameOverPopUp();
		GameManager.Instance.OnGameOverShow();

		yield return new WaitForEndOfFrame();

		switch(S.GameMode) {
			case GameMode.Single: singleEndPanel.Show(); break;
			case GameMode.Local: localEndPanel.Show(); break;
			case GameMode.Online: onlineEndPanel.Show(); break;
		}
	}

	public void OnShowGameOverPopUp() {
		int strokeCount = 0;
		int horseshoeCount = 0;

		if(S.GameMode == GameMode.Local) {
			// Local takes the higher stroke count of the two players and leaves horseshoes at 0.
			// Its panel's PrepareData takes no arguments.
			strokeCount = Mathf.Max(S.GetCounterStrokesGameplay(0), S.GetCounterStrokesGameplay(1));
		} else {
			strokeCount = S.GetCounterStrokesGameplay(0);
			horseshoeCount = S.GetAmountHorseshoeGameplay(0);
		}

		guiManager.CheckNewUnlockedCharacters();

		switch(S.GameMode) {
			case GameMode.Single: singleEndPanel.PrepareData(strokeCount, horseshoeCount); break;
			case GameMode.Local: localEndPanel.PrepareData(); break;
			case GameMode.Online: onlineEndPanel.PrepareData(true); break;
		}

		// Reports the stored best stroke count rather than this game's count, then saves.
		Platform.Current.ReportScore(LeaderboardID.BestScore, S.bestCounterStrokesGameplay, null, false);
		MyPlayerPrefs.Save();
	}
}
