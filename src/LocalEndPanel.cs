/*
 * Shows the end-of-round popup for a two-player local match and handles its buttons. PrepareData
 * must run before Show: it records stats, fills the player labels and progress bar, and sets up
 * the round text and buttons. Show plays the popup animation. Half a second later it marks the
 * panel visible, gives experience to the progress bar and enables input. Update then passes input
 * to HandleInput only while both the panel and the game accept input. Play, Rematch and Quit each
 * disable input and hide the popup before they start the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalEndPanel : MonoBehaviour
{
    #region Serialized Fields and Getters
    public LevelProgressBar levelProgressBar;
    public ResultPlayerLabel[] resultPlayerLabel;    
    public Animator thisAnimator;
    public Text roundNumber;
    #endregion

    /// <summary>
    /// These values are used as indexes into buttons, so the list must hold the buttons in the
    /// order Play, Rematch, Quit.
    /// </summary>
    public enum ButtonType {
        Play,
        Rematch,
        Quit
    }

    public List<Button> buttons = new List<Button>();

    private bool isVisible;

    public void PrepareData()
    {
        // The total hits stat grows by the sum of both players' points.
        SaveManager.UpdateStat(StatisticID.TotalHits, GameManager.Instance.GetPlayerPoints(0) + GameManager.Instance.GetPlayerPoints(1));            
                  
        List<int> playerList = GameManager.Instance.GetPlayerResultList();
        MyPlayerPrefs.SetInt("lcsg", GameManager.Instance.GetPlayerPoints(0));
        for (int i = 0; i < resultPlayerLabel.Length; i++) {
            // Each label takes the entry at its own index in the result list, so that list needs
            // at least as many entries as there are labels.
            resultPlayerLabel[i].PrepareData((PlayerID)playerList[i], true);
        }
        levelProgressBar.PrepareProgressBar();

        SetUpRoundNumber();
    }          

    public void Show()
    {
        // Stopping the coroutine first means a repeated Show restarts the sequence instead of
        // running two copies at once.
        StopCoroutine("ShowCoroutine");
        StartCoroutine("ShowCoroutine");
    }

    IEnumerator ShowCoroutine()
    {        
        AudioManager.Instance.FadeOutMusicVolume();
        // Clearing the opposite trigger stops an old hide request from firing right after the
        // show.
        thisAnimator.ResetTrigger("hide_popup");
        thisAnimator.SetTrigger("show_popup");       

        yield return new WaitForSeconds(0.5f);

        isVisible = true;

        // Experience is 5% of the higher score. For example, scores of 12 and 30 give 30 * 0.05 =
        // 1.5.
        float exp = Mathf.Max(GameManager.Instance.GetPlayerPoints(0), GameManager.Instance.GetPlayerPoints(1)) * 0.05f;        
        levelProgressBar.Show(exp);
        GameManager.Instance.EnableInput();
    }

    public void Hide() {
        isVisible = false;
        // Without this, a pending ShowCoroutine could set the panel visible and enable input after
        // it has been hidden.
        StopCoroutine("ShowCoroutine");
        thisAnimator.ResetTrigger("show_popup");
        thisAnimator.SetTrigger("hide_popup");
        AudioManager.Instance.FadeInMusicVolume();
        GameManager.Instance.DisableInput();
    }
    
    private void SetUpRoundNumber() {
        if (GameManager.Instance.IsMatchOver()) {
            roundNumber.text = "GAME OVER";

            buttons[(int)ButtonType.Play].gameObject.SetActive(false);
            buttons[(int)ButtonType.Rematch].gameObject.SetActive(true);

            // Quit's left neighbour is pointed at the active button so navigation never moves onto
            // a hidden one.
            Navigation navigation = buttons[(int)ButtonType.Quit].navigation;
            navigation.selectOnLeft = buttons[(int)ButtonType.Rematch];
            buttons[(int)ButtonType.Quit].navigation = navigation;

            InputHandlerManager.Instance.SetSelectedGameObject(buttons[(int)ButtonType.Rematch]);
        }
        else
        {            
            // The label shows CurrentRound plus one, so a CurrentRound of 2 displays "ROUND 3".
            roundNumber.text = string.Format("ROUND {0}", GameManager.Instance.CurrentRound + 1);
            
            buttons[(int)ButtonType.Play].gameObject.SetActive(true);
            buttons[(int)ButtonType.Rematch].gameObject.SetActive(false);

            Navigation navigation = buttons[(int)ButtonType.Quit].navigation;
            navigation.selectOnLeft = buttons[(int)ButtonType.Play];
            buttons[(int)ButtonType.Quit].navigation = navigation;

            InputHandlerManager.Instance.SetSelectedGameObject(buttons[(int)ButtonType.Play]);            
        }
    }

    #region UI Callback
    public void OnButtonPlay() {
        GameManager.Instance.DisableInput();
        isVisible = false;

        GUIManager.Instance.PlayAudioTapButton();
        thisAnimator.ResetTrigger("show_popup");
        thisAnimator.SetTrigger("hide_popup");

        GameManager.Instance.NewRound(GUIManager.Instance.RandomizeNewSeed());
    }

    public void OnButtonRematch() {
        GameManager.Instance.DisableInput();
        GUIManager.Instance.PlayAudioTapButton();
        isVisible = false;

        thisAnimator.ResetTrigger("show_popup");
        thisAnimator.SetTrigger("hide_popup");

        GameManager.Instance.RestartGame(GUIManager.Instance.RandomizeNewSeed());
    }

    public void OnButtonQuit() {
        GameManager.Instance.DisableInput();
        GUIManager.Instance.PlayAudioTapButton();
        
        StartCoroutine(IEPressButtonHome());
    }

    IEnumerator IEPressButtonHome() {        
        // The half-second wait lets the hide animation play before game-over cleanup runs and the
        // menu appears.
        Hide();
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.OnGameOverHide();
        GUIManager.Instance.ShowMenu(true);
    }
    #endregion

    #region INPUT
    void Update() {
        if (GameManager.Instance.IsInputEnabled && isVisible) {
            HandleInput();
        }
    }

    protected void HandleInput()
    {
        // Back acts the same as Quit. The early return skips normal navigation input for that
        // frame.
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
