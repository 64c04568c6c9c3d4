// The online round and match panel: results, ready marks, rank change, level progress; Play, Rematch, Quit.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnlineEndPanel : MonoBehaviour
{
	private static OnlineEndPanel instance;

	public LevelProgressBar levelProgressBar;
	public RankChangePanel rankChangePanel;
	public ResultPlayerLabel[] resultPlayerLabel;
	public Animator thisAnimator;
	public Text roundNumber;

	public enum ButtonType
	{
		Play,
		Rematch,
		Quit
	}

	public MyButton[] buttons;

	private bool isVisible;
	private bool isLocalReady;
	private int previousRank;
	private int skillChange;
	private int rankChange;

	public static OnlineEndPanel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (OnlineEndPanel)) as OnlineEndPanel;
				if (instance == null)
				{
					throw new UnityException("OnlineEndPanel not found");
				}
			}
			return instance;
		}
	}

	void Start()
	{
		GUIManager.Instance.menuAvatarPanel.onRankUpdated += OnRankUpdated;
	}

	// With updateProgress the round's hits and experience are counted too.
	public void PrepareData(bool updateProgress)
	{
		if (updateProgress)
		{
			SaveManager.UpdateStat(StatisticID.TotalHits, GameManager.Instance.GetPlayerPoints(0));
			MyPlayerPrefs.SetInt("lcsg", GameManager.Instance.GetPlayerPoints(0));
			levelProgressBar.PrepareProgressBar();
		}

		isLocalReady = false;
		var playerList = GameManager.Instance.GetPlayerResultList();
		for (int i = 0; i < resultPlayerLabel.Length; i++)
		{
			resultPlayerLabel[i].gameObject.SetActive(i < playerList.Count);
			if (i < playerList.Count)
			{
				resultPlayerLabel[i].PrepareData((PlayerID) playerList[i], false);
			}
		}

		SetUpRoundNumber();
	}

	private void SetUpRoundNumber()
	{
		bool matchOver = GameManager.Instance.IsMatchOver();
		roundNumber.text = matchOver ? "GAME OVER" : string.Format("ROUND {0}", GameManager.Instance.CurrentRound + 1);

		var shown = buttons[(int) (matchOver ? ButtonType.Rematch : ButtonType.Play)];
		buttons[(int) ButtonType.Play].gameObject.SetActive(!matchOver);
		buttons[(int) ButtonType.Rematch].gameObject.SetActive(matchOver);
		shown.ButtonEnable();

		Navigation navigation = buttons[(int) ButtonType.Quit].navigation;
		navigation.selectOnLeft = shown;
		buttons[(int) ButtonType.Quit].navigation = navigation;

		InputHandlerManager.Instance.SetSelectedGameObject(shown);
	}

	public void Show()
	{
		MultiplayerManager.Instance.OnMultiplayerEndScreenShow();
		StopCoroutine("ShowCoroutine");
		StartCoroutine("ShowCoroutine");
	}

	IEnumerator ShowCoroutine()
	{
		AudioManager.Instance.FadeOutMusicVolume();
		thisAnimator.ResetTrigger("hide_popup");
		thisAnimator.SetTrigger("show_popup");

		yield return new WaitForSeconds(0.5f);

		isVisible = true;
		levelProgressBar.Show(GameManager.Instance.GetPlayerPoints(0) * 0.05f);
		GameManager.Instance.EnableInput();

		if (GameManager.Instance.IsMatchOver())
		{
			ShowRankChange();
		}
	}

	public void Hide()
	{
		isVisible = false;
		StopCoroutine("ShowCoroutine");
		thisAnimator.ResetTrigger("show_popup");
		thisAnimator.SetTrigger("hide_popup");
		AudioManager.Instance.FadeInMusicVolume();
		GameManager.Instance.DisableInput();
	}

	public void SetPlayerReady(int playerId, bool state)
	{
		if (playerId == 0)
		{
			isLocalReady = state;
		}

		for (int i = 0; i < resultPlayerLabel.Length; i++)
		{
			if (resultPlayerLabel[i].GetPlayerID == playerId)
			{
				resultPlayerLabel[i].SetReadyState(state);
			}
		}
	}

	public bool IsLocalPlayerReady()
	{
		return isLocalReady;
	}

	public void SetPreviousRankValue(int rank)
	{
		previousRank = rank;
		rankChange = 0;
	}

	public void OnSkillChange(int change)
	{
		skillChange = change;
	}

	private void ShowRankChange()
	{
		rankChangePanel.Show(rankChange, skillChange);
	}

	private void OnRankUpdated(int newRank, int isGreater)
	{
		if (previousRank > 0)
		{
			rankChange = previousRank - newRank;
			rankChangePanel.UpdateRankChange(rankChange);
		}
	}

	// The others left: the local player wins the match.
	public void OnForceWin()
	{
		PrepareData(false);
		if (isVisible)
		{
			ShowRankChange();
		}
	}

	#region UI Callback
	public void OnButtonPlay()
	{
		GUIManager.Instance.PlayAudioTapButton();
		SetPlayerReady(0, true);
		buttons[(int) ButtonType.Play].ButtonDisable();
	}

	public void OnButtonRematch()
	{
		GUIManager.Instance.PlayAudioTapButton();
		MultiplayerManager.Instance.OnRematch();
	}

	public void OnButtonQuit()
	{
		GUIManager.Instance.PlayAudioTapButton();
		GameManager.Instance.BackToMenuFromOnlinePlay();
	}
	#endregion

	#region INPUT
	void Update()
	{
		if (GameManager.Instance.IsInputEnabled && isVisible)
		{
			HandleInput();
		}
	}

	protected void HandleInput()
	{
		if (InputHandlerManager.Instance.BackPressed())
		{
			GUIManager.Instance.HideCursor();
			OnButtonQuit();
			return;
		}

		InputHandlerManager.Instance.HandleInput();
	}
	#endregion
}
