/*
 * Runs the single-player game-over popup. PrepareData totals the run's points and horseshoes,
 * updates bests, achievements, leaderboards and saved values, and fills the labels. Show then
 * plays the popup animation and passes experience to the level bar. StartAddingNumbers animates
 * the earned horseshoes moving into the score. Each button first calls SkipAddingNumbers, which
 * stops that animation and shows the final numbers. Input is read only while the panel is visible
 * and game input is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SingleEndPanel : MonoBehaviour
{
    public enum ButtonType
    {
        Stats,
		Play,
        Shop,
		Quit,
    }

	public LevelProgressBar levelProgressBar;
    public Animator thisAnimator;
    public MyButton[] buttons;
	public Text textTextPlusHIT;
    public Text textPlusQuantity;
    public Text textScoreQuantity;
	public Text textBestScoreQuantity;
    public Text textAmountHorseshoesGame;
    public Text textAmountHorseshoesGameplay;
	public CanvasGroup cgAmountHorseshoesGameplay;

	/// <summary>
	/// Horseshoes earned this run, including any bonus added in PrepareData. The count-up animation
	/// moves this amount into the score.
	/// </summary>
	private int oldAmountHorseshoeGameplay;

	private int totalPoints;
	/// <summary>
	/// How far the new best exceeds the old one. It is 0 when the best was only tied or not
	/// reached.
	/// </summary>
	private int bestUpdate;

	private bool isVisible;

	//Отсчет
	private float currentTime;
	private float timeNormalized;
	private float addingNumbers;
	private float timeAddingNumbers;

	void Start ()
	{
		cgAmountHorseshoesGameplay.alpha = 0.0f;
	}

	public void PrepareData(int counterStrokesGameplay, int amountHorseshoeGameplay)
	{
        oldAmountHorseshoeGameplay = amountHorseshoeGameplay;
		SaveManager.UpdateStat(StatisticID.TotalHits, GameManager.Instance.GetPlayerPoints(0));

		// When the bonus flag is set, the horseshoes grow by plusHitAndHit times the bonus
		// counter. The flag and counter are then cleared so the bonus applies once. Both branches
		// add the run's horseshoes to the overall total.
		if(S.GetHitAndHity(0) == true)
		{
			S.SetHitAndHity(0, false);
			textTextPlusHIT.enabled = true;
            oldAmountHorseshoeGameplay += (S.plusHitAndHit * S.GetCounterHitAndHit(0));
			textAmountHorseshoesGameplay.text = "+" + oldAmountHorseshoeGameplay.ToString();
			S.SetCounterHitAndHit(0, 0);
			S.amountHorseshoeGame =  S.amountHorseshoeGame + oldAmountHorseshoeGameplay;
		}
		else
		{
			textAmountHorseshoesGameplay.text = "+" + oldAmountHorseshoeGameplay.ToString();
			textTextPlusHIT.enabled = false;
			S.amountHorseshoeGame =  S.amountHorseshoeGame + oldAmountHorseshoeGameplay;
		}

        textPlusQuantity.text = "+" + oldAmountHorseshoeGameplay.ToString();
        textScoreQuantity.text = counterStrokesGameplay.ToString();
		textAmountHorseshoesGame.text =  S.amountHorseshoeGame.ToString();
        // This still shows the previous best, because the best is updated further down.
        textBestScoreQuantity.text = S.bestCounterStrokesGameplay.ToString();
		bestUpdate = 0;

		// The score after the horseshoes are added: for example, 90 points plus 20 horseshoes
		// gives 110.
		totalPoints = GameManager.Instance.GetPlayerPoints(0) + oldAmountHorseshoeGameplay;
		if( GameManager.Instance.GetPlayerPoints(0) >= 200)
		{
			if(Debugger.Achievement)
				Debug.Log("Achievement RepeatableSmith: true");

			Platform.Current.UnlockAchievement(AchievementID.RepeatableSmith);
		}
		if(totalPoints == 240)
		{
			if(Debugger.Achievement)
				Debug.Log("Achievement PreciseSmith: true");

			Platform.Current.UnlockAchievement(AchievementID.PreciseSmith);
		}
		// A tie also saves, leaving bestUpdate at 0. For example, an old best of 100 and a total
		// of 110 give bestUpdate 10 and save 110.
		if(S.bestCounterStrokesGameplay <= totalPoints)
		{
			bestUpdate = totalPoints - S.bestCounterStrokesGameplay;
			S.bestCounterStrokesGameplay = totalPoints;
			MyPlayerPrefs.SetInt("bcsg", S.bestCounterStrokesGameplay);

		}
        // счет последней игры
        MyPlayerPrefs.SetInt("lcsg", GameManager.Instance.GetPlayerPoints(0));
        Platform.Current.ReportScore(LeaderboardID.BestScore, S.bestCounterStrokesGameplay);
		levelProgressBar.PrepareProgressBar();
        InputHandlerManager.Instance.SetSelectedGameObject(buttons[(int)ButtonType.Play]);

        GUIManager.Instance.SetHorseshoeGame(S.amountHorseshoeGame);
	}

    public void Show()
    {        
        StopCoroutine("ShowCoroutine");
        StartCoroutine("ShowCoroutine");
		AudioManager.Instance.FadeOutMusicVolume();
    }

    IEnumerator ShowCoroutine()
    {
        isVisible = true;

        GameManager.Instance.DisableInput();
		
		// Run length in milliseconds minus paused time. It is saved and reported only when it
		// beats the stored best.
		long bestTime = (long)((S.timeEndGameplay - S.timeGameplay).TotalMilliseconds - S.minusTimePause);

		if(bestTime > S.bestTimeGameplay)
		{
			S.bestTimeGameplay = bestTime;
            int bestTimeInMilliseconds = (int)bestTime;
            MyPlayerPrefs.SetInt("btg", bestTimeInMilliseconds);
			Platform.Current.ReportScore(LeaderboardID.BestTime, bestTimeInMilliseconds);
		}
        thisAnimator.ResetTrigger("hide_popup");
        thisAnimator.SetTrigger("show_popup");

        // The adding trigger is set only when horseshoes were earned.
        if (oldAmountHorseshoeGameplay > 0)
        {
            thisAnimator.SetTrigger("show_adding");
        }

        yield return new WaitForSeconds(0.5f);

        // Experience is 5% of points plus 10% of horseshoes: 100 points and 20 horseshoes give 5 +
        // 2 = 7.
        float exp = GameManager.Instance.GetPlayerPoints(0) * 0.05f  + oldAmountHorseshoeGameplay * 0.1f;

        levelProgressBar.Show(exp);
        GameManager.Instance.EnableInput();
    }

    public void Hide()
    {
		// This guard stops a second Hide from retriggering the animation and disabling input
		// again.
		if(!isVisible)
			return;
		
        isVisible = false;

        StopCoroutine("ShowCoroutine");

		cgAmountHorseshoesGameplay.alpha = 0.0f;
        thisAnimator.ResetTrigger("show_popup");
        thisAnimator.SetTrigger("hide_popup");

        GameManager.Instance.DisableInput();
		AudioManager.Instance.FadeInMusicVolume();
    }

    public void StartAddingNumbers()
    {
        StartCoroutine("IEStartAddingNumbers");
    }

	IEnumerator IEStartAddingNumbers()
	{
		// The duration depends on the horseshoe count: under 10 uses entry 0, under 30 entry 1,
		// under 60 entry 2, under 100 entry 3, and 100 or more entry 4. For example, 45 horseshoes
		// use entry 2.
		if(oldAmountHorseshoeGameplay <10)
		{
			timeAddingNumbers = S.timeAddingNumbers[0];
        }
        else if(oldAmountHorseshoeGameplay < 30)
		{
			timeAddingNumbers = S.timeAddingNumbers[1];
        }
        else if (oldAmountHorseshoeGameplay < 60)
        {
            timeAddingNumbers = S.timeAddingNumbers[2];
        }
        else if (oldAmountHorseshoeGameplay < 100)
        {
            timeAddingNumbers = S.timeAddingNumbers[3];
        }
		else if (oldAmountHorseshoeGameplay >= 100)
		{
			timeAddingNumbers = S.timeAddingNumbers[4];
		}
		currentTime = timeAddingNumbers;
		
		cgAmountHorseshoesGameplay.alpha = 1.0f;
        yield return new WaitForSeconds(0.2f);
		addingNumbers = oldAmountHorseshoeGameplay;
        int prevPoints = oldAmountHorseshoeGameplay;
		while (currentTime > 0)
		{
			currentTime -= Time.deltaTime;
			timeNormalized = currentTime / timeAddingNumbers;
			
			if (timeNormalized > 1)
				timeNormalized = 1;
			
			if (timeNormalized < 0)
				timeNormalized = 0f; 
			
			// timeNormalized falls from 1 to 0, so addingNumbers counts down from the earned
			// horseshoes to 0.
			addingNumbers = Mathf.Lerp(0f, oldAmountHorseshoeGameplay, timeNormalized);

            // Each frame adds that frame's drop to the score, so the whole run adds exactly the
            // earned amount. With 20 earned, the label shows +10 halfway through, and 10 points
            // have been added by then.
            GameManager.Instance.IncreasePlayerPoints(0, prevPoints - (int)addingNumbers);

            int score = GameManager.Instance.GetPlayerPoints(0);

            // The best label follows the score only once the score passes the old best. For
            // example, old best 100, points 90 and 20 earned give a saved best of 110 and
            // bestUpdate 10. At a score of 101 the gap is 9, which is below 10, so 101 is shown.
            if (bestUpdate > 0)
            {
                if (S.bestCounterStrokesGameplay - score < bestUpdate)
                    textBestScoreQuantity.text = score.ToString();

                bestUpdate = Mathf.Min(bestUpdate, S.bestCounterStrokesGameplay - score);
            }

            textScoreQuantity.text = score.ToString();
            textAmountHorseshoesGameplay.text = "+" + ((int)addingNumbers).ToString();

            prevPoints = (int)addingNumbers;
			
			yield return new WaitForEndOfFrame();
		}
        MyPlayerPrefs.SetInt("bcsg", S.bestCounterStrokesGameplay);
		cgAmountHorseshoesGameplay.alpha = 0.0f;
	}
	/// <summary>
	/// Stops the level bar and the count-up, then writes the final score and best directly into the
	/// labels and hides the horseshoe counter.
	/// </summary>
	void SkipAddingNumbers ()
	{
		levelProgressBar.Skip();
		StopCoroutine("IEStartAddingNumbers");
        textScoreQuantity.text = totalPoints.ToString();
		textBestScoreQuantity.text = S.bestCounterStrokesGameplay.ToString();
		cgAmountHorseshoesGameplay.alpha = 0.0f;
        textAmountHorseshoesGameplay.text = string.Empty;
	}

    public void OnButtonStats()
    {
        GUIManager.Instance.PressButtonPodium();
    }

    public void OnButtonPlay()
    {
		SkipAddingNumbers();
		GUIManager.Instance.PlayAudioTapButton();
        Hide();
        GameManager.Instance.RestartGame(GUIManager.Instance.RandomizeNewSeed());
    }

    public void OnButtonShop()
    {
		SkipAddingNumbers();
		GUIManager.Instance.PressButtonHeadInGameOver();
    }

    public void OnButtonQuit()
    {
		SkipAddingNumbers();
		GUIManager.Instance.PlayAudioTapButton();
		GUIManager.Instance.PressButtonPauseInGame(false);
        // IEPressButtonHome skips and hides again. After half a second it ends the game-over state
        // and opens the menu.
        StartCoroutine(IEPressButtonHome());
    }

    IEnumerator IEPressButtonHome()
	{
		SkipAddingNumbers();
        Hide();
		
		yield return new WaitForSeconds(0.5f);
		
		GameManager.Instance.OnGameOverHide();
		GUIManager.Instance.ShowMenu(true);
    }

    void Update()
    {
        // Input is ignored while the shop opened from game over is on top.
        if (GameManager.Instance.IsInputEnabled && isVisible && GUIManager.Instance.StateMenu != StateMenu.inShopFromGameOver)
        {
            HandleInput();
        }
    }

    protected void HandleInput()
    {
        // Back acts the same as the Quit button, after hiding the cursor.
        if (InputHandlerManager.Instance.BackPressed())
        {
			GUIManager.Instance.HideCursor();
            OnButtonQuit();
            return;
        }

        InputHandlerManager.Instance.HandleInput();
    }
}
