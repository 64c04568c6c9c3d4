/*
 * Runs one player's pre-round countdown overlay: a round title or a 3-2-1 count, a draining
 * progress ring, a flashing start word, then the tool hints and the switch to play. The coroutines
 * set startTime and currentTime and raise startCount, and Update calls Progress each frame while
 * it is set, so they share those fields. StartCountdown(int) runs PrepareCountdown before its
 * coroutine, while StartSingleCountdown does its setup inside its own. Both coroutines finish by
 * setting guiManager.StateGame to inGameGamer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CountdownManager : MonoBehaviour 
{
	public PlayerManager playerManager;
	public CanvasGroup panelCountdown;
	public CanvasGroup panelButtonsGame;
	public Text textHit;
	public Text textNumber;
	public Text textRound;
	/// <summary>
	/// Indexed by tool set 0 or 1. Both arrays need at least two panels, since both indices are
	/// addressed directly.
	/// </summary>
	public CanvasGroup[] panelToolsPliers;
	public CanvasGroup[] panelToolsHammer;
	public Image imageProgress;
	public Image imageCircle;
	public Image imageBackground;

	private float timeNormalized;
	private float currentTime;
	private float timeSegment;
	private float startTime;
	private bool startCount;
	public GUIManager guiManager;

	private float alphaNormalized;
	private float counterHitHide;
	/// <summary>
	/// Holds only the StartCountdown coroutine, so StopCountdown cannot halt the one started by
	/// StartSingleCountdown.
	/// </summary>
	private IEnumerator countdown;


	public int GetPlayerID {
		get{return (int)playerManager.playerID;}
	}

	public void SetToolsAlpha(float alpha) {
		panelToolsPliers[0].alpha = alpha;
		panelToolsHammer[0].alpha = alpha;
		panelToolsPliers[1].alpha = alpha;
		panelToolsHammer[1].alpha = alpha;
	}

	public void SetToolsActive(int id) {
		panelToolsPliers[0].gameObject.SetActive(id == 0);
		panelToolsHammer[0].gameObject.SetActive(id == 0);
		panelToolsPliers[1].gameObject.SetActive(id == 1);
		panelToolsHammer[1].gameObject.SetActive(id == 1);
	}

	public void CheckTools() {
		int joysticksCount = TeamUtility.IO.InputAdapter.Instance.JoystickCount;

		// && binds tighter than ||. Set 1 is chosen for player 0 with one joystick, or for players
		// 0 and 1 with two; player 1 with one joystick, or any player with no joystick, gets set
		// 0.
		if(joysticksCount == 1 && GetPlayerID == 0 || joysticksCount == 2 && (GetPlayerID == 0 || GetPlayerID == 1)) {
			SetToolsActive(1);
		} else {
			SetToolsActive(0);
		}
	}

	void Start () 
	{
		panelCountdown.alpha = 0;
		textHit.enabled = false;
		imageProgress.fillAmount = 0;
		SetToolsAlpha(0);
	}

	public void SetAlphaTools() 
	{
		// One fade step per call. With S.counterHideTools at 10 the alpha runs 1.0, 0.9 and on
		// down to 0.0 over eleven calls; the counter then sits at -1 and later calls return here.
		if(counterHitHide < 0) {
			return;
		}

		alphaNormalized = counterHitHide / S.counterHideTools;
		SetToolsAlpha(alphaNormalized);
		counterHitHide = counterHitHide - 1;
	}

	public void SetUpAlphaTools() 
	{
		counterHitHide = S.counterHideTools;
		SetAlphatTools(1f);
	}

	public void SetAlphatTools(float alpha) 
	{
		SetToolsAlpha(alpha);
	}

	public void StartCountdown(int round)
	{
		PrepareCountdown(round);
		StartCoroutine(countdown = IECountdown());
	}

	public void StartCountdown()
	{
		// Skips PrepareCountdown, so the round title and the word flashed after 1 are whatever the
		// overlay last held.
		StartCoroutine(countdown = IECountdown());
	}

	public void PrepareCountdown(int round) {
		textRound.text = string.Format("ROUND {0}", round);

		if(GetPlayerID == 0) {
			AudioManager.Instance.FadeOutMusicVolume();
		}

		// Restores the renderer alpha that the last countdown faded to 0 with CrossFadeAlpha;
		// otherwise the backdrop stays invisible.
		imageBackground.canvasRenderer.SetAlpha(0.75f);
		textHit.text = "GO!";
		textRound.enabled = true;
		textHit.enabled = false;
		textNumber.enabled = false;
		imageProgress.enabled = false;
		imageCircle.enabled = false;
		panelCountdown.alpha = 1;
		CheckTools();
		SetToolsAlpha(0);
	}

	public void StartSingleCountdown()
	{
		CheckTools();
		textRound.enabled = false;
		StartCoroutine(IESingleCountdown());
	}

	public void StopCountdown() 
	{
		StopCoroutine(countdown);
		panelCountdown.alpha = 0;
		textNumber.enabled = true;
		textHit.enabled = false;
	}

	IEnumerator IESingleCountdown()
	{
		AudioManager.Instance.FadeOutMusicVolume();
		// Each number takes 0.5 s and each blink step 0.1 s. startTime is 2 s, which equals the
		// 1.5 s of numbers plus the five 0.1 s waits, so the ring empties as startCount is
		// cleared.
		timeSegment = 0.5f;
		float timeSegmentBreak = timeSegment / 5f;
		startTime = timeSegment * 4;
		currentTime = startTime;
		imageBackground.canvasRenderer.SetAlpha(0.75f);
		panelCountdown.alpha = 1;
		startCount = true;
		textHit.text = "HIT";
		imageProgress.enabled = true;
		imageProgress.fillAmount = 1f;
		textRound.enabled = false;
		textHit.enabled = false;
		textNumber.enabled = true;
		imageCircle.enabled = true;
		textNumber.text = "3";
		yield return new WaitForSeconds(timeSegment);
		textNumber.text = "2";
		yield return new WaitForSeconds(timeSegment);
		textNumber.text = "1";
		yield return new WaitForSeconds(timeSegment);
		textNumber.enabled = false;
		textHit.enabled = true;
		yield return new WaitForSeconds(timeSegmentBreak);
		textHit.enabled = false;
		yield return new WaitForSeconds(timeSegmentBreak);
		textHit.enabled = true;
		yield return new WaitForSeconds(timeSegmentBreak);
		textHit.enabled = false;
		yield return new WaitForSeconds(timeSegmentBreak);
		textHit.enabled = true;

		if(panelButtonsGame != null) {
			panelButtonsGame.alpha = 1;
		}

		counterHitHide = S.counterHideTools;

		yield return new WaitForSeconds(timeSegmentBreak);
		startCount = false;
		imageProgress.fillAmount = 0f;
		SetToolsAlpha(1);
		textHit.enabled = false;
		imageCircle.enabled = false;
		playerManager.InGameGUI.ChangePauseButtonState(true);
		// Goes through the StateGame property, whose setter enables input for inGameGamer.
		guiManager.StateGame = StateGame.inGameGamer;
		if(GetPlayerID == 0) {
			AudioManager.Instance.FadeInMusicVolume();
		}
		// The true argument makes this fade ignore Time.timeScale, while the WaitForSeconds after
		// it uses scaled time.
		imageBackground.CrossFadeAlpha(0, timeSegmentBreak, true);
		yield return new WaitForSeconds(timeSegmentBreak);

		panelCountdown.alpha = 0;
	}

	IEnumerator IECountdown()
	{
		timeSegment = 1f;
		float timeSegmentBreak = timeSegment / 5f;
		startTime = timeSegment * 3;
		currentTime = startTime;
		// The round title stays up for this first second. startCount rises only after it, so the 3
		// s startTime matches the three numbers.
		yield return new WaitForSeconds(timeSegment);
		startCount = true;
		imageProgress.enabled = true;
		imageProgress.fillAmount = 1f;
		textRound.enabled = false;
		textNumber.enabled = true;
		imageCircle.enabled = true;

		if(GetPlayerID == 0) {
			AudioManager.Instance.AudioCount();
		}

		textNumber.text = "3";
		yield return new WaitForSeconds(timeSegment);
		
		if(GetPlayerID == 0) {
			AudioManager.Instance.AudioCount();
		}

		textNumber.text = "2";
		yield return new WaitForSeconds(timeSegment);
		
		if(GetPlayerID == 0) {
			AudioManager.Instance.AudioCount();
		}

		textNumber.text = "1";
		yield return new WaitForSeconds(timeSegment);

		if(GetPlayerID == 0) {
			AudioManager.Instance.AudioCountGO();
		}
		textNumber.enabled = false;
		textHit.enabled = true;
		startCount = false;
		imageProgress.fillAmount = 0f;
		yield return new WaitForSeconds(timeSegmentBreak);

		if(panelButtonsGame != null) {
			panelButtonsGame.alpha = 1;
		}
		
		counterHitHide = S.counterHideTools;

		yield return new WaitForSeconds(timeSegmentBreak);

		// Online, only player 0 shows its tools and calls MultiplayerManager.StartGame; the
		// managers of other players skip both steps.
		if(S.GameMode == GameMode.Online) {
			if(GetPlayerID == 0) {
				SetToolsAlpha(1);
				MultiplayerManager.Instance.StartGame();
			}
		} else {
			SetToolsAlpha(1);
		}
		textHit.enabled = false;
		imageCircle.enabled = false;
		guiManager.StateGame = StateGame.inGameGamer;

		if(GetPlayerID == 0) {
			AudioManager.Instance.FadeInMusicVolume();
		}

		imageBackground.CrossFadeAlpha(0, timeSegmentBreak, true);
		yield return new WaitForSeconds(timeSegmentBreak);

		panelCountdown.alpha = 0;
	}

	void Update()
	{
		if(startCount) {
			Progress();
		}
	}

	void Progress() 
	{
		// Example: with startTime 3 s and 1.5 s elapsed, currentTime is 1.5 and the fill is 0.5.
		currentTime = currentTime - Time.deltaTime;
		timeNormalized = Mathf.InverseLerp(0, startTime, currentTime);

		if(timeNormalized < 0) {
			startCount = false;
			timeNormalized = 0;
		}

		if(timeNormalized > 1) {
			timeNormalized = 1;
		}

		imageProgress.fillAmount = timeNormalized;
	}
}
