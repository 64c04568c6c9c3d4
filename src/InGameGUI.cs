/*
 * Drives one player's in-game overlay: it sets up the HUD for the current mode, shows popup flags
 * one at a time, and plays the defeat sequence. On a death, the popup for the game-over type is
 * shown and then the player's sprites, images and texts fade to greyscale over
 * S.fadeTimeInGrayscale. SetNormalColors fades them back when the board is reset. Both fades and
 * every popup run as coroutines on this component and share its timer and flag fields. GameManager
 * calls in through Reset, OnBlacksmithDied, ShowFlagBest and ChangePauseButtonState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InGameGUI : MonoBehaviour
{
    //public  variables
    public PlayerWinsCounter playerWinsCounter;
    public PlayerManager playerManager;
    public CanvasScaler canvasScaler;
    public LocalPlayerAvatar localPlayerAvatar;
    public Animator animatorPanelPopupFlagLevel;
    public Animator animatorPanelPopupFlagHit;
    public Animator animatorPanelPopupFlagBest;
    public Animator animatorPanelEndOfTime;
    public Animator animatorPanelBadTool;
    public Animator animatorPanelDefeated;
    public Animator animatorPanelLeft;
    public Animator animatorGameInfo;
    public Text text_AmountHorseshoesGameplay;
    public Text text_PopupFlagLevel;
    public GameObject pauseButtonPanel;
    public MyButton pauseButton;
    public GameObject scoringParent;

    //private variables
    private bool showFlagBest = false;
    /// <summary>
    /// Set while any popup flag is on screen; further flag requests are dropped, not queued.
    /// </summary>
    private bool isShowFlag = false;
    private TypeGameOver typeGameOver;
    /// <summary>
    /// Stored by OnBlacksmithDied for the death coroutine and for HideEndPanel to read later.
    /// </summary>
    private bool isBum = false;

    //grayscale effect
    public Image[] greyscaleImage;
    public Text[] greyscaleText;
    public SpriteRenderer[] greyscaleRenderer;
    /// <summary>
    /// Shared by the greyscale fade in and fade out coroutines; both write them.
    /// </summary>
    private float currentTime = 0f;
    private float timeNormalized = 0f;

    public int GetPlayerID
    {
        get { return (int)playerManager.playerID; }
    }

    private void Start()
    {
        // Collects every sprite renderer under the player, inactive ones too, so the whole board
        // fades together.
        greyscaleRenderer = playerManager.transform.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < greyscaleImage.Length; i++) //make instance node
        {
            // Each image gets its own copy of its material, so changing _EffectAmount greys only
            // this player's images and not every image that shares the asset.
            greyscaleImage[i].material = new Material(greyscaleImage[i].material);
        }
        animatorGameInfo.SetTrigger("set_show");
        Reset(true);
    }

    /// <summary>
    /// Returns the HUD to its start state for the current mode; isNew is true for a new game and
    /// false for a new round.
    /// </summary>
    public void Reset(bool isNew)
    {
        showFlagBest = false;
        SetNormalColors();
        SetImage(0f);
        playerManager.bumManager.SetImage(0);

        // Single mode shows the pause button and scoring; the other modes show the win counter
        // instead.
        bool isSingle = S.GameMode == GameMode.Single;

        if (pauseButtonPanel != null)
        {
            pauseButtonPanel.SetActive(isSingle);
            ChangePauseButtonState(false);
        }
        else
        {
            // Without a pause panel, the input handler's selected object is cleared.
            InputHandlerManager.Instance.SetSelectedGameObject(null);
        }

        scoringParent.SetActive(isSingle);

        playerWinsCounter.gameObject.SetActive(!isSingle);

        ResetHorseshoeGameplay();
        switch (S.GameMode)
        {
            case GameMode.Single:
                localPlayerAvatar.gameObject.SetActive(false);
                break;
            case GameMode.Local:
                if (isNew)
                {
                    playerWinsCounter.SetWinCount(0);
                }

                localPlayerAvatar.gameObject.SetActive(true);
                localPlayerAvatar.OnShow(S.GetSelectedCharacter(GetPlayerID), GetPlayerID);
                break;
            case GameMode.Online:
                if (isNew)
                {
                    playerWinsCounter.SetWinCount(0);
                }
                else
                {
                    // A new online round keeps the wins recorded in GameManager; only a new game
                    // starts from 0.
                    playerWinsCounter.SetWinCount(GameManager.Instance.GetPlayerWins(GetPlayerID));
                }
                localPlayerAvatar.gameObject.SetActive(false);
                break;
        }


        // The reference width is 2048 in single mode and 4096 otherwise, so with the scaler's
        // fixed 1536 height the HUD is laid out for a screen twice as wide.
        int referenceX = 2048 * (isSingle ? 1 : 2);
        canvasScaler.referenceResolution = new Vector2(referenceX, 1536);
    }

    public void ChangePauseButtonState(bool state)
    {
        if (state)
        {
            pauseButton.ButtonEnable();
            // The enabled pause button also becomes the input handler's selected object.
            InputHandlerManager.Instance.SetSelectedGameObject(pauseButton);
        }
        else
        {
            pauseButton.ButtonDisable();
        }
    }

    public void ResetWins()
    {
        playerWinsCounter.SetWinCount(0);
    }

    public void RefreshWinsCount()
    {
        playerWinsCounter.SetWinCount(GameManager.Instance.GetPlayerWins(GetPlayerID));
    }

    //Horseshoe
    public void SetHorseshoeGameplay(int addValue, bool saveInPlayerPrefs)
    {
        // Adds to the stored horseshoe count for this player and shows the new total. The
        // saveInPlayerPrefs argument is not read.
        int newValue = S.GetAmountHorseshoeGameplay(GetPlayerID) + addValue;

        S.SetAmountHorseshoeGameplay(GetPlayerID, newValue);
        text_AmountHorseshoesGameplay.text = "" + newValue;
    }

    private void ResetHorseshoeGameplay()
    {
        S.SetAmountHorseshoeGameplay(GetPlayerID, 0);
        text_AmountHorseshoesGameplay.text = "0";
    }

    //Pause
    public void PressButtonPauseInGame(bool setPause)
    {
        // Pause is ignored while the game-over screen is up or the game is locked.
        if (GUIManager.Instance.StateGame == StateGame.inGameOver || GUIManager.Instance.StateGame == StateGame.isLock) { return; }

        GUIManager.Instance.PressButtonPauseInGame(setPause);
    }

    //Flag level
    public void ShowFlagLevel(int level)
    {
        if (!isShowFlag)
        {
            // Levels are shown counting from 1, so level 0 reads "LEVEL 1".
            StartCoroutine(IEShowFlagLevel("" + (level + 1)));
        }
    }

    public void ShowFlagHit()
    {
        if (!isShowFlag)
        {
            StartCoroutine(IEShowFlagHit());
        }
    }

    public void ShowFlagBest()
    {
        // The best flag shows at most once between resets, because showFlagBest is cleared only in
        // Reset.
        if (!isShowFlag && !showFlagBest)
        {
            StartCoroutine(IEShowFlagBest());
        }
    }

    private IEnumerator IEShowFlagLevel(string info)
    {
        isShowFlag = true;

        text_PopupFlagLevel.text = "LEVEL " + info;

        animatorPanelPopupFlagLevel.SetTrigger("show_popup");

        // The popup stays for S.timeHideFlag, and the extra 0.2 s lets the hide animation finish
        // before another flag can start.
        yield return new WaitForSeconds(S.timeHideFlag);
        animatorPanelPopupFlagLevel.SetTrigger("hide_popup");
        yield return new WaitForSeconds(0.2f);
        isShowFlag = false;
    }

    private IEnumerator IEShowFlagHit()
    {
        isShowFlag = true;

        animatorPanelPopupFlagHit.SetTrigger("show_popup");

        yield return new WaitForSeconds(S.timeHideFlag);
        animatorPanelPopupFlagHit.SetTrigger("hide_popup");
        yield return new WaitForSeconds(0.2f);
        isShowFlag = false;
    }

    private IEnumerator IEShowFlagBest()
    {
        // Set here and never cleared in this coroutine, so later ShowFlagBest calls are blocked
        // until Reset.
        showFlagBest = true;
        isShowFlag = true;

        animatorPanelPopupFlagBest.SetTrigger("show_popup");

        yield return new WaitForSeconds(S.timeHideFlag);
        animatorPanelPopupFlagBest.SetTrigger("hide_popup");
        yield return new WaitForSeconds(0.2f);
        isShowFlag = false;
    }

    //blacksmith -----------

    public void OnBlacksmithDied(TypeGameOver _typeGameOver, bool _isBum)
    {
        //Deactive pause button
        if (pauseButton != null)
        {
            ChangePauseButtonState(false);
        }

        typeGameOver = _typeGameOver;
        isBum = _isBum;
        // Hides the countdown's tools at once, before the delayed popup appears.
        playerManager.countdownManager.SetAlphatTools(0f);
        StartCoroutine(IEShowBadToolOrTime());
    }

    private IEnumerator IEShowBadToolOrTime()
    {
        // A death by pressing Esc shows no popup and no fade.
        if (typeGameOver != TypeGameOver.pressEsc)
        {
            AudioManager.Instance.ResetMusicPitch();
            yield return new WaitForSeconds(S.waitTimeBadTool);

            AudioManager.Instance.ResetMusicPitch();
            AudioManager.Instance.AudioTapWrongMove();
            switch (typeGameOver)
            {
                case TypeGameOver.badTool:
                    // Clearing a pending hide trigger first stops a hide queued from an earlier
                    // death from closing the new popup at once.
                    animatorPanelBadTool.ResetTrigger("hide_popup");
                    animatorPanelBadTool.SetTrigger("show_popup");
                    break;
                case TypeGameOver.endOfTime:
                    animatorPanelEndOfTime.ResetTrigger("hide_popup");
                    animatorPanelEndOfTime.SetTrigger("show_popup");
                    break;
                case TypeGameOver.defeated:
                    animatorPanelDefeated.ResetTrigger("hide_popup");
                    animatorPanelDefeated.SetTrigger("show_popup");
                    break;
                case TypeGameOver.playerLeft:
                    animatorPanelLeft.ResetTrigger("hide_popup");
                    animatorPanelLeft.SetTrigger("show_popup");
                    break;
            }

            playerManager.bumManager.SetBumImage();
            currentTime = 0;
            timeNormalized = 0f;
            // Raises the effect from 0 to 1 over S.fadeTimeInGrayscale, one step per frame, with
            // the value clamped to 0..1.
            while (currentTime < S.fadeTimeInGrayscale)
            {
                currentTime += Time.deltaTime;
                timeNormalized = currentTime / S.fadeTimeInGrayscale;

                if (timeNormalized > 1) { timeNormalized = 1; }
                if (timeNormalized < 0) { timeNormalized = 0; }

                SetImage(timeNormalized);
                // When isBum is set the bum image is not faded with the rest.
                if (!isBum)
                {
                    playerManager.bumManager.SetImage(timeNormalized);
                }
                yield return new WaitForEndOfFrame();
            }
            // The popup stays for S.timeBadTool after the fade ends, then closes.
            yield return new WaitForSeconds(S.timeBadTool);

            HideEndPanel();
        }
    }

    /// <summary>
    /// Closes only the popup matching the last stored game-over type.
    /// </summary>
    public void HideEndPanel()
    {
        //Hide event flag
        switch (typeGameOver)
        {
            case TypeGameOver.badTool:
                animatorPanelBadTool.SetTrigger("hide_popup");
                break;
            case TypeGameOver.endOfTime:
                animatorPanelEndOfTime.SetTrigger("hide_popup");
                break;
            case TypeGameOver.defeated:
                animatorPanelDefeated.SetTrigger("hide_popup");
                break;
            case TypeGameOver.playerLeft:
                animatorPanelLeft.SetTrigger("hide_popup");
                break;
        }
    }

    public void SetNormalColors()
    {
        // Called from Reset and from GameManager.OnGameOverHide, so each board reset starts this
        // fade back toward full colour.
        StartCoroutine(IENormalColors());
    }

    private IEnumerator IENormalColors()
    {
        playerManager.bumManager.SetNormalImage();
        // Counts the timer down from half the greyscale fade time, so restoring colour takes half
        // as long as the fade to grey.
        currentTime = S.fadeTimeInGrayscale / 2;
        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime;
            timeNormalized = currentTime / (S.fadeTimeInGrayscale / 2);

            if (timeNormalized > 1) { timeNormalized = 1; }
            if (timeNormalized < 0) { timeNormalized = 0; }

            SetImage(timeNormalized);
            playerManager.bumManager.SetImage(timeNormalized);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.2f);
    }

    private void SetImage(float normalizeEffect)
    {
        if (normalizeEffect > 1f) { normalizeEffect = 1f; }
        if (normalizeEffect < 0f) { normalizeEffect = 0f; }

        for (int i = 0; i < greyscaleRenderer.Length; i++)
        {
            // Null entries are skipped, since renderers or images may be destroyed while the fade
            // runs.
            if (greyscaleRenderer[i] != null)
            {
                greyscaleRenderer[i].material.SetFloat("_EffectAmount", normalizeEffect);
            }
        }
        for (int i = 0; i < greyscaleImage.Length; i++)
        {
            if (greyscaleImage[i] != null)
            {
                greyscaleImage[i].material.SetFloat("_EffectAmount", normalizeEffect);
            }
        }

        // Texts cannot use the shader, so they are dimmed instead: effect 1 gives grey 0.4, effect
        // 0 gives white, and alpha stays 1.
        float colorX = 1 - normalizeEffect * 0.6f;
        for (int i = 0; i < greyscaleText.Length; i++)
        {
            if (greyscaleText[i] != null)
            {
                greyscaleText[i].color = new Color(colorX, colorX, colorX);
            }
        }
    }

    //generic
    void Update()
    {
        // While GameManager has input disabled, for example after a death, the back key does
        // nothing.
        if (!GameManager.Instance.IsInputEnabled) { return; }

        if (S.GameMode == GameMode.Single)
        {
            // The back key opens pause only in single mode and only during active play states.
            if (GUIManager.Instance.StateGame == StateGame.inGame || GUIManager.Instance.StateGame == StateGame.inGameGamer)
            {
                if (InputHandlerManager.Instance.BackPressed())
                {
                    //back to menu
                    GUIManager.Instance.HideCursor();
                    PressButtonPauseInGame(true);
                }
            }
        }

    }
}
