using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BlacksmithManager : MonoBehaviour
{
    public PlayerManager playerManager;
    public CountdownManager countdownManager;
    public TutorialManager tutorialManager;
    public GameOverManager gameOverManager;
    public GUIManager guiManager;
    public Animator animatorBlacksmith;
    public Animator animatorSweat;
    public BackgroundManager backgroundManager;
    public HammerManager hammerManager;
    public MoveBox moveBox;
    public AudioManager audioManager;
    public Image imageKowadloBiale;
    public Image imageKowadloCzerwone;
    public Text counterStrokes;
    int counterClicksSweat = 0;
    public int counterStrokesGameplay = 0;
    private INetworkClient networkClient;

    // Wait for seconds:
    private WaitForSeconds wfs1_10 = new WaitForSeconds(0.1f);
    private WaitForSeconds wfs2_30 = new WaitForSeconds(2.0f/30.0f);

    // Colors:
    private Color _white = new Color(1, 1, 1, 1);
    private Color _transparent = new Color(1, 1, 1, 0);

    private bool isBlock;
    int intRed, intBlue, intYellow;
    bool canUpdate = true;

    // Anvil:
    float currentTime;
    float timeNormalized;
    int currentLevel = 0;

    // Backround
    int counterClicksGameplay = 0;
    int currentBackgroundLevel = 0;

    void Start()
    {
        imageKowadloBiale.color = _transparent;
        imageKowadloCzerwone.color = _white;
        GameOverResetVariables();
    }

    public void SetNetworkClient(INetworkClient client)
    {
        networkClient = client;
    }

    void Update()
    {
        if (playerManager.IsPlayerActive && guiManager.StateGame == StateGame.inGame && !GameManager.Instance.IsPlayerDead(GetPlayerID) && S.GameMode == GameMode.Local)
            SetAnvilHeatScale();
    }

    public int GetPlayerID
    {
        get { return (int)playerManager.playerID; }
    }

    public void MakeAction(int direction, int points)
    {
        GameManager.Instance.SetPlayerPoints(GetPlayerID, points);
        GameManager.Instance.OnPointsChanged();

        SetCounterStrokesGameplay();

        if (direction == 0)
            PressButtonLeftHammer();
        else
            PressButtonRightPliers();
    }

    public void CanUpdate(bool state)
    {
        canUpdate = state;
    }

    public void PressButtonLeftHammer()
    {
        if (isBlock)
            return;

        if (!moveBox.GetAnimateStep())
        {
            if (!IsOtherPlayer)
            {
                if (networkClient != null)
                    networkClient.PlayerAction(0);

                StartCoroutine(IEBlock());
            }

            animatorBlacksmith.SetTrigger("l_hit");
            StartCoroutine(IETriggerHammer());
        }

        FirstHitStartGame();
    }

    IEnumerator IEBlock()
    {
        isBlock = true;
        yield return new WaitForSeconds(0.05f);
        isBlock = false;
    }

    public void PressButtonRightPliers()
    {
        if (isBlock)
            return;

        if (!moveBox.GetAnimateStep())
        {
            if (!IsOtherPlayer)
            {
                if (networkClient != null)
                    networkClient.PlayerAction(1);
                
                StartCoroutine(IEBlock());
            }

            animatorBlacksmith.SetTrigger("r_hit");
            StartCoroutine(IETriggerPliers());
        }

        FirstHitStartGame();
    }

    void FirstHitStartGame()
    {
        if (guiManager.StateGame == StateGame.inGameGamer)
        {
            guiManager.StateGame = StateGame.inGame;
            S.timeGameplay = System.DateTime.Now;
            S.minusTimePause = 0;

            intBlue = 0;
            intRed = 0;
            intYellow = 0;
        }
    }

    IEnumerator IETriggerHammer()
    {
        yield return wfs1_10;

        if (canUpdate)
        {
            hammerManager.EventHitHammer();
            yield return wfs2_30;

            if (canUpdate)
            {
                if (guiManager.StateGame != StateGame.isNoInputFromUser)
                    moveBox.MovesBox();
            }
            else
                moveBox.MovesBox();
        }
        else
            moveBox.MovesBox();
    }

    IEnumerator IETriggerPliers()
    {
        yield return wfs1_10;

        if (canUpdate)
        {
            hammerManager.EventHitPliers();

            if (canUpdate)
            {
                yield return wfs2_30;

                if (guiManager.StateGame != StateGame.isNoInputFromUser)
                    moveBox.MovesBox();
            }
            else
                moveBox.MovesBox();
        }
        else
            moveBox.MovesBox();


    }

    public bool IsOtherPlayer
    {
        get { return S.GameMode == GameMode.Online && GetPlayerID > 0; }
    }

    public void SetBlowRedShoe()
    {
        playerManager.SetHorseshoeGameplay(1, false);
        StartCoroutine(IEColorAnvil());

        if (canUpdate)
        {
            CounterClick();
            intYellow++;
        }
    }

    public void SetBlowRed()
    {
        StartCoroutine(IEColorAnvil());

        if (canUpdate)
        {
            CounterClick();
            intRed++;
        }
    }

    public void SetBlowRedBad()
    {
        if (S.immortality)
            return;
        if (canUpdate)
        {
            if (!IsOtherPlayer)
            {
                if (networkClient != null)
                    networkClient.PlayerDied(TypeGameOver.badTool, true);
                
                guiManager.StateGame = StateGame.isLock;
                StartCoroutine(IEStartGameOver());
            }
        }
    }

    public void SetBlowBlue()
    {
        if (canUpdate)
        {
            CounterClick();
            intBlue++;
        }
    }

    public void SetBlowBlueBad()
    {
        if (S.immortality)
            return;
        if (canUpdate)
        {
            if (!IsOtherPlayer)
            {
                if (networkClient != null)
                    networkClient.PlayerDied(TypeGameOver.badTool, false);

                guiManager.StateGame = StateGame.isLock;
                StartCoroutine(IEStartGameOver());                
            }
        }
    }

    IEnumerator IEStartGameOver()
    {
        canUpdate = false;

        if (S.GameMode == GameMode.Local)
        {
            if (!GameManager.Instance.IsGameOver())
            {
                GameManager.Instance.SetPlayerDead(GetPlayerID, true);

                if (GetPlayerID == 0)
                    GameManager.Instance.playerManager[1].blacksmithManager.CanDie(false);
                else
                    GameManager.Instance.playerManager[0].blacksmithManager.CanDie(false);
            }
        }
        else
            GameManager.Instance.SetPlayerDead(GetPlayerID, true);

        if (S.GameMode != GameMode.Online)
            yield return new WaitForSeconds(0.8f);
        else
            yield return new WaitForSeconds(0.1f);

        GameOver(TypeGameOver.badTool);
    }

    public void StartOnlineGameOver(TypeGameOver type)
    {
        canUpdate = false;

        GameManager.Instance.SetPlayerDead(GetPlayerID, true);

        GameOver(type);
    }

    void CounterClick()
    {
        counterClicksSweat++;
        counterClicksGameplay++;

        if (S.GameMode == GameMode.Local)
            AddTimeOfHit();

        if (!IsOtherPlayer)
            OnPointsIncrease();

        // Sweat:
        if (counterClicksSweat > S.counterClicksSweat)
        {
            counterClicksSweat = 0;
            animatorSweat.SetTrigger("sweat");
        }

        // Check Unlock next levels:
        CheckUnlockLevel();
    }

    void SetCounterStrokesGameplay()
    {
        counterStrokesGameplay = GameManager.Instance.GetPlayerPoints(GetPlayerID);
        S.SetCounterStrokesGameplay(GetPlayerID, counterStrokesGameplay);

        if(!IsOtherPlayer)
            countdownManager.SetAlphaTools();

        counterStrokes.text = counterStrokesGameplay.ToString();

        GameManager.Instance.CheckBestFlag(GetPlayerID);
    }

    void OnPointsIncrease()
    {
        GameManager.Instance.IncreasePlayerPoints(GetPlayerID, 1);
        GameManager.Instance.OnPointsChanged();

        SetCounterStrokesGameplay();

        if (S.GameMode == GameMode.Local || GetPlayerID == 0)
            AchievementsManager.SaveHitTime(GetPlayerID);
    }

    public void SetCounterStrokesGameplay(int count)
    {
        counterStrokes.text = count.ToString();
    }

    void CheckUnlockLevel()
    {
        if (currentLevel < S.unlockNextLevel.Length-1 && counterClicksGameplay >= S.unlockNextLevel[currentLevel + 1])
        {
            currentLevel++;
            UnlockLevel(currentLevel);

            if (currentLevel > currentBackgroundLevel)
            {
                currentBackgroundLevel++;
                UnlockBackground(currentBackgroundLevel);
            }
        }
    }

    void UnlockBackground(int level)
    {
        backgroundManager.SetBackground(level);
    }

    void UnlockLevel(int level)
    {
        playerManager.InGameGUI.ShowFlagLevel(level);
    }

    public int CheckBlowHammer()
    {
        if (moveBox.lista[moveBox.indexFirstBox].GetTypeBox() == BoxType.redPlus)
            return 0;
        else if (moveBox.lista[moveBox.indexFirstBox].GetTypeBox() == BoxType.red)
            return 1;

        return 2;
    }

    public int CheckBlowPliers()
    {
        if (moveBox.lista[moveBox.indexFirstBox].GetTypeBox() == BoxType.blue)
            return 3;

        return 4;
    }

    IEnumerator IEColorAnvil()
    {
        imageKowadloBiale.color = _white;
        imageKowadloCzerwone.color = _transparent;

        yield return new WaitForSeconds(0.1f);

        imageKowadloBiale.color = _transparent;
        imageKowadloCzerwone.color = _white;
    }

    public void Win()
    {
        S.SetLastCounterStrokesGameplay(GetPlayerID, GameManager.Instance.GetPlayerPoints(GetPlayerID));

        animatorBlacksmith.ResetTrigger("l_hit");
        animatorBlacksmith.ResetTrigger("r_hit");
        animatorBlacksmith.SetTrigger("start");
    }

    public void GameOver(TypeGameOver typeGameOver)
    {
        GameOver(typeGameOver, false);
    }

    public void CanDie(bool state)
    {
        canDie = state;
    }

    bool canDie = true;
    public void GameOver(TypeGameOver typeGameOver, bool isBum)
    {
        if (!canDie)
            return;

        if (GetPlayerID == 0)
        {
            guiManager.StateGame = StateGame.isLock;
        }
        S.SetLastCounterStrokesGameplay(GetPlayerID, GameManager.Instance.GetPlayerPoints(GetPlayerID));

        animatorBlacksmith.ResetTrigger("l_hit");
        animatorBlacksmith.ResetTrigger("r_hit");
        animatorBlacksmith.SetTrigger("game_over");

        GameManager.Instance.BlacksmithDied(GetPlayerID, typeGameOver, isBum);
    }

    public void GameOverResetVariables()
    {
        backgroundManager.ClearBackgroundManager();

        hammerManager.Reset();

        animatorBlacksmith.ResetTrigger("game_over");

        canUpdate = true;
        canDie = true;

        counterClicksSweat = 0;

        // Backround:
        counterClicksGameplay = 0;
        currentLevel = 0;
        currentBackgroundLevel = S.GetSelectedCharacter(GetPlayerID);

        // Anvil
        ResetAnvilHeatScale();

        counterStrokesGameplay = 0;
        counterStrokes.text = counterStrokesGameplay.ToString();
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public void ResetAnvilHeatScale()
    {
        updateValue = false;

        currentTime = S.timepressure[currentLevel] / (100f / S.startingPositionAnvil);
        timeNormalized = currentTime / S.timepressure[currentLevel];

        imageKowadloCzerwone.fillAmount = 0.5f;
        imageKowadloBiale.fillAmount = 0.5f;
    }

    void AddTimeOfHit()
    {
        currentTime += S.timepressure[currentLevel] / (100f / S.increasedScaleOfAnvilArray[currentLevel]);
        if (currentTime > S.timepressure[currentLevel])
            currentTime = S.timepressure[currentLevel];
    }

    public bool TimepressureReachesLimit()
    {
        if (timeNormalized >= (S.limitTimepressure / 100f))
            return true;
        else
            return false;
    }

    void SetAnvilHeatScale()
    {
        currentTime -= Time.deltaTime;
        timeNormalized = currentTime / S.timepressure[currentLevel];

        audioManager.SetMusicPitch(timeNormalized);

        if (timeNormalized < 0)
        {
            // Blacksmith is died beacouse time is over!
            timeNormalized = 0;
            if (S.immortality)
                return;

            GameManager.Instance.BlacksmithDied(GetPlayerID, TypeGameOver.endOfTime, false);
        }
        if (timeNormalized > 1)
            timeNormalized = 1;

        imageKowadloCzerwone.fillAmount = timeNormalized;
        imageKowadloBiale.fillAmount = timeNormalized;
    }

    public void UpdateProgress(float value)
    {
        targetValue = value;
        updateValue = true;
    }

    private bool updateValue = false;
    private float targetValue = 0.5f;
    private float lerpSpeed = 0.5f;
    void LateUpdate()
    {
        // Progress bar:
        if (updateValue && canUpdate)
        {
            float value = imageKowadloCzerwone.fillAmount;

            if (value < targetValue)
            {
                value += Time.deltaTime * lerpSpeed;

                if (value >= targetValue)
                {
                    value = targetValue;
                    updateValue = false;
                }

                imageKowadloCzerwone.fillAmount = value;
                imageKowadloBiale.fillAmount = value;
            }

            if (value > targetValue)
            {
                value -= Time.deltaTime * lerpSpeed;

                if (value <= targetValue)
                {
                    value = targetValue;
                    updateValue = false;
                }

                imageKowadloCzerwone.fillAmount = value;
                imageKowadloBiale.fillAmount = value;
            }

            if (S.GameMode != GameMode.Local)
            {
                if (GetPlayerID == 0)
                {
                    if (S.GameMode == GameMode.Online)
                        audioManager.SetMusicPitch(value);
                    else
                        audioManager.SetMusicPitch(Mathf.Min(value, 1f - value));
                }
            }
            else
                audioManager.SetMusicPitch(timeNormalized);
        }
    }
}
