/*
 * Runs the session state behind a match: it creates one PlayerInfo record per player, tracks
 * points, wins and deaths, and tells each PlayerManager when to show, reset, win or die. NewGame
 * builds the records and RestartGame rebuilds them at the same size, while NewRound keeps them and
 * resets each one in place, so NewGame must run before the other two. Every point change goes
 * through OnPointsChanged, which turns the point gap into a tug-of-war progress value per player
 * and starts a defeat when it gets near zero. A death goes through BlacksmithDied, which picks the
 * single or local game-over path; online results come in through the OnOnline methods.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    //public variables
    public bool immortality;
    /// <summary>
    /// Cached singleton that the Instance getter fills the first time it is read.
    /// </summary>
    private static GameManager instance;
    public PlayerManager[] playerManager;
    public GameOverManager gameOverManager;
    public Sprite[] avatarsSprite;
    private int roundNumber = 0;
    /// <summary>
    /// One entry per active player, indexed by player id. It stays null until NewGame or
    /// ResetPlayers runs, and the accessors below ignore any id that is not below PlayerCount.
    /// </summary>
    private PlayerInfo[] playerInfo;
    private bool isInputEnabled = true;

    /// <summary>
    /// Looks the manager up in the scene once, then returns the cached object; throws if no
    /// GameManager exists at all.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;

                if (instance == null)
                {
                    throw new UnityException("GameManager not found");
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Falls back to 1 before any player records exist, so the menu and single-player paths count
    /// one player.
    /// </summary>
    public int PlayerCount
    {
        get
        {
            if (playerInfo != null) { return playerInfo.Length; }
            return 1;
        }
    }

    public int CurrentRound { get { return roundNumber; } }

    /// <summary>
    /// Copies the inspector immortality flag into S at startup so that other code reads the value
    /// set in the scene.
    /// </summary>
    private void Awake()
    {
        //Save cheat code changes
        S.immortality = immortality;
    }

    public Sprite GetAvatarSprite(int id)
    {
        return avatarsSprite[id];
    }

    //seed functions
    public void NewGame(int playerCount, int seed)
    {
        if (Debugger.GameManager) { Debug.Log("GameManager->NewGame(" + playerCount + ")"); }

        GUIManager.Instance.HideCursor();

        //Update stats
        SaveManager.UpdateStat(StatisticID.TotalPlays, 1);

        // A new game starts from round 0; each NewRound call adds one.
        roundNumber = 0;

        //Reset players info
        playerInfo = new PlayerInfo[playerCount];
        for (int i = 0; i < playerCount; i++)
        {
            playerInfo[i] = new PlayerInfo();
        }

        // The scene has a fixed set of PlayerManagers. The first playerCount are shown with the
        // shared seed and the rest are hidden, so with 2 players managers 2 and above are hidden.
        for (int i = 0; i < playerManager.Length; i++)
        {
            if (i < playerCount)
            {
                playerManager[i].Show(seed, true);
            }
            else
            {
                playerManager[i].Hide();
            }
        }
    }

    public void RestartGame(int seed)
    {
        GUIManager.Instance.HideCursor();

        // Restores colours and clears every board before the records are rebuilt; it loops over
        // the current PlayerCount, which the rebuild below keeps the same.
        OnGameOverHide();

        //Update stats
        SaveManager.UpdateStat(StatisticID.TotalPlays, 1);

        if (Debugger.GameManager) { Debug.Log("GameManager->RestartGame"); }
        roundNumber = 0;

        //Reset players info
        playerInfo = new PlayerInfo[PlayerCount];
        // PlayerCount now reads the length of the array just created, which equals the old count.
        for (int i = 0; i < PlayerCount; i++)
        {
            playerInfo[i] = new PlayerInfo();
        }

        GUIManager.Instance.StateGame = StateGame.inGameIntro;

        for (int i = 0; i < PlayerCount; i++)
        {
            // Unlike NewRound, both reset flags are true here, and InGameGUI.Reset uses the isNew
            // flag to clear the win counters.
            playerManager[i].Reset(seed, true, true);
        }
    }

    /// <summary>
    /// Needs playerInfo from NewGame or RestartGame. Entries are reset in place instead of being
    /// recreated, and roundNumber carries on from the last round.
    /// </summary>
    public void NewRound(int seed)
    {
        GUIManager.Instance.HideCursor();

        //Update stats
        SaveManager.UpdateStat(StatisticID.TotalPlays, 1);

        //Add to round
        roundNumber++;
        if (Debugger.GameManager) { Debug.Log("GameManager->NewRound: " + roundNumber); }

        //Reset players info
        GUIManager.Instance.StateGame = StateGame.inGameIntro;
        for (int i = 0; i < PlayerCount; i++)
        {
            playerInfo[i].Reset();
            playerManager[i].Reset(seed, false, false);
        }
    }

    public int RandomizeNewSeed()
    {
        // Ticks is positive, so the remainder falls between 0 and int.MaxValue - 1 and fits an int
        // without going negative.
        return (int)(System.DateTime.Now.Ticks % int.MaxValue);
    }

    public void OnMenuShow()
    {
        EnableInput();

        // Clears and hides every manager in the scene, not only the active players, so no board
        // stays visible behind the menu.
        for (int i = 0; i < playerManager.Length; i++)
        {
            playerManager[i].Clear();
            playerManager[i].Hide();
        }
    }

    public void ResetPlayers()
    {
        // After this assignment PlayerCount reads 4, so the loop fills all four records whatever
        // the last game's size was.
        playerInfo = new PlayerInfo[4];
        for (int i = 0; i < PlayerCount; i++)
        {
            playerInfo[i] = new PlayerInfo();
        }
    }

    public void OnTutorialEnded()
    {
        // Only player 0's countdown and pause button are touched.
        playerManager[0].countdownManager.SetUpAlphaTools();
        playerManager[0].InGameGUI.ChangePauseButtonState(true);
    }

    //Controls
    public bool IsInputEnabled
    {
        get { return isInputEnabled; }
    }

    public void DisableInput()
    {
        if (Instance.IsInputEnabled)
        {
        }

        // The flag is read by InGameGUI.Update, which stops reading the back key while input is
        // off.
        isInputEnabled = false;
    }

    public void EnableInput()
    {
        if (!Instance.IsInputEnabled)
        {
        }
        isInputEnabled = true;
    }

    public void SetNetworkClient(INetworkClient client)
    {
        playerManager[0].blacksmithManager.SetNetworkClient(client);
    }

    //PlayerData
    public void SetPlayerDead(int playerId, bool state)
    {
        // Ids at or beyond PlayerCount are ignored instead of indexing past the array.
        if (PlayerCount > playerId)
        {
            playerInfo[playerId].isDead = state;
        }
    }

    public bool IsPlayerDead(int playerId)
    {
        if (PlayerCount > playerId)
        {
            return playerInfo[playerId].isDead;
        }
        return false;
    }

    public bool IsMatchOver()
    {
        // A match ends when any player has reached 3 round wins.
        for (int i = 0; i < PlayerCount; i++)
        {
            if (playerInfo[i].wins >= 3)
            {
                return true;
            }
        }

        return false;
    }

    public void IncreasePlayerWins(int playerId)
    {
        if (PlayerCount > playerId)
        {
            playerInfo[playerId].wins++;
        }
    }

    public void SetPlayerWins(int playerId, int wins)
    {
        if (PlayerCount > playerId)
        {
            playerInfo[playerId].wins = wins;
        }
    }

    public int GetPlayerWins(int playerId)
    {
        if (PlayerCount > playerId)
        {
            return playerInfo[playerId].wins;
        }
        return 0;
    }

    public void CheckBestFlag(int playerId)
    {
        int currentCounterStrokes = GetPlayerPoints(playerId);
        int bestCounterStrokesGameplay = S.bestCounterStrokesGameplay;

        // Outside single mode the record counts as 0, so the condition at the next check never
        // holds: no flag is shown and nothing is saved.
        if (S.GameMode != GameMode.Single) { bestCounterStrokesGameplay = 0; }

        if (bestCounterStrokesGameplay < currentCounterStrokes)
        {
            // The popup appears only when an earlier best above 1 is beaten; the first scores over
            // an empty record update it silently.
            if (bestCounterStrokesGameplay > 1)
            {
                playerManager[playerId].InGameGUI.ShowFlagBest();
            }

            if (S.GameMode == GameMode.Single) { S.bestCounterStrokesGameplay = currentCounterStrokes; }
        }
    }

    //Progress bar data
    public void OnPointsChanged()
    {
        // Single mode has no opponent, so nothing happens there; in the other modes every player's
        // bar is refreshed on every point change.
        if (S.GameMode != GameMode.Single)
        {
            for (int i = 0; i < PlayerCount; i++)
            {
                float progress = GetProgress((PlayerID)i);
                playerManager[i].OnPoint(progress);

                if (S.GameMode == GameMode.Local)
                {
                    // Progress below 0.02 means an opponent leads by at least 20 points (see
                    // GetProgress). In local play the defeat is applied right here on this
                    // machine.
                    if (progress < (1f / 50f))
                    {
                        DisableInput();
                        playerManager[i].OnDied(TypeGameOver.defeated);
                    }
                }
                else
                {
                    // Online, only the lobby owner reports a death, and only for a player not
                    // already marked dead, so each death is sent once.
                    if (progress < (1f / 50f) && !IsPlayerDead(i))
                    {
                        if (MultiplayerManager.Instance.ImLobbyOwner)
                        {
                            MultiplayerManager.Instance.OtherPlayerDied(i);
                        }
                    }
                }
            }
        }
    }

    public int IncreasePlayerPoints(int playerId, int count = 1)
    {
        if (PlayerCount > playerId)
        {
            // Returns the new total, or 0 for an id out of range.
            return playerInfo[playerId].points += count;
        }
        return 0;
    }

    public int SetPlayerPoints(int playerId, int points)
    {
        if (PlayerCount > playerId)
        {
            return playerInfo[playerId].points = points;
        }
        return 0;
    }

    public int GetPlayerPoints(int playerId)
    {
        if (PlayerCount > playerId)
        {
            return playerInfo[playerId].points;
        }
        return 0;
    }

    /// <summary>
    /// The result runs from 0 to 1 and is 0.5 when the scores are level. It lerps between my points
    /// + 20 (result 0) and my points - 20 (result 1), measured against the best living opponent.
    /// Example: mine 30, best other 40 gives InverseLerp(50, 10, 40) = 0.25. An opponent 20 or more
    /// points ahead clamps the result to 0.
    /// </summary>
    public float GetProgress(PlayerID playerId)
    {
        float myProgress = 0.5f;

        int myId = (int)playerId;

        int myPoints = GetPlayerPoints(myId);
        int otherHighest = 0;
        for (int i = 0; i < PlayerCount; i++)
        {
            int otherPoints = playerInfo[i].points;
            // Dead players are skipped, so a dead player's score no longer pushes the bars of the
            // living ones.
            if (i != myId && otherPoints > otherHighest && !playerInfo[i].isDead)
            {
                otherHighest = otherPoints;
            }
        }

        int losePoint = myPoints + 20;
        int winPoint = myPoints - 20;

        myProgress = Mathf.Lerp(0f, 1f, Mathf.InverseLerp(losePoint, winPoint, otherHighest));

        return myProgress;
    }

    /// <summary>
    /// Returns player ids sorted by wins, most wins first. Each slot starts at -1 and is filled
    /// with the best id not yet placed.
    /// </summary>
    public System.Collections.Generic.List<int> GetPlayerResultList()
    {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();

        for (int j = 0; j < PlayerCount; j++)
        {
            result.Add(-1);
        }

        for (int j = 0; j < PlayerCount; j++)
        {
            int max = -1;
            for (int i = 0; i < PlayerCount; i++)
            {
                if (!result.Contains(i))
                {
                    // Using >= lets the later index win a tie. Example: wins [2,3,2] gives first
                    // 1, then 2 (it beats 0 on the tie), then 0, so the list is [1,2,0].
                    if (playerInfo[i].wins >= max)
                    {
                        result[j] = i;
                        max = playerInfo[i].wins;
                    }
                }
            }
        }

        return result;
    }

    public void SetCostumes(int playerId, int index)
    {
        playerManager[playerId].blacksmithCostumes.SetCostumes(index);
    }

    public void OnPlayerAction(int playerId, int direction, int points)
    {
        if (!IsPlayerDead(playerId))
        {
            playerManager[playerId].blacksmithManager.MakeAction(direction, points);
        }
    }

    public void ForceBlacksmithDied(int playerId, TypeGameOver typeGameOver)
    {
        playerManager[playerId].OnDied(typeGameOver);
    }

    public void BlacksmithDied(int playerId, TypeGameOver typeGameOver, bool isBum)
    {
        // The death counter in the stats goes up only for the local player 0, or for every player
        // in local mode, where all players use one device.
        if (playerId == 0 || S.GameMode == GameMode.Local)
        {
            SaveManager.UpdateStat(StatisticID.TotalDeaths, 1);
        }

        // The player is marked dead before the GUI and game-over code run, because both read this
        // flag to pick losers and winners.
        SetPlayerDead(playerId, true);

        playerManager[playerId].InGameGUI.OnBlacksmithDied(typeGameOver, isBum);

        switch (S.GameMode)
        {
            case GameMode.Single:
                OnSingleGameOver();
                break;
            case GameMode.Local:
                OnLocalGameOver();
                break;
            // Online play does nothing more here; the end of an online round comes later through
            // OnOnlineEnd and ShowOnlinePlayerEnd.
            case GameMode.Online:
                break;
        }
    }

    public bool IsGameOver()
    {
        int counter = 0;
        for (int i = 0; i < PlayerCount; i++)
        {
            if (playerInfo[i].isDead)
            {
                counter++;
            }
        }

        // True when at most one player is alive. With a single player, PlayerCount - 1 is 0, so
        // this is always true.
        return counter >= (PlayerCount - 1);
    }

    public void OnSingleGameOver()
    {
        DisableInput();

        gameOverManager.ShowGameOver();
    }

    public void OnLocalGameOver()
    {
        DisableInput();

        // The first living player found is frozen, given a win and shown winning. The break means
        // only one player gets the win.
        for (int i = 0; i < PlayerCount; i++)
        {
            if (!playerInfo[i].isDead)
            {
                playerManager[i].blacksmithManager.CanDie(false);
                playerManager[i].blacksmithManager.CanUpdate(false);
                IncreasePlayerWins(i);
                playerManager[i].OnWin();
                break;
            }
        }

        gameOverManager.ShowGameOver();
    }

    public void OnGameOverShow()
    {
        for (int i = 0; i < PlayerCount; i++)
        {
            // Dead players get the bum image for frame 1 while the game-over screen shows.
            if (IsPlayerDead(i))
            {
                playerManager[i].bumManager.SetImage(1);
            }
        }
    }

    public void OnGameOverHide()
    {
        for (int i = 0; i < PlayerCount; i++)
        {
            playerManager[i].InGameGUI.SetNormalColors();
            playerManager[i].Clear();
        }
    }

    public void BackFromMultiplayerOnError()
    {
        // In the lobby, backing out closes the lobby; otherwise the end panel is hidden and play
        // returns home through the pause manager.
        if (GUIManager.Instance.StateMenu == StateMenu.inOnlineLobby)
        {
            OnlineLobbyPanel.Instance.OnBack();
        }
        else
        {
            OnlineEndPanel.Instance.Hide();
            GUIManager.Instance.pauseManager.PressButtonHome();
        }
    }

    public void BackToMenuFromOnlinePlay()
    {
        GUIManager.Instance.pauseManager.PressButtonHome();
    }

    public void StartOnlineMultiPlayer()
    {
        OnlineLobbyPanel.Instance.Hide();
    }

    public void OnOnlineLobbyPanelHide()
    {
        GUIManager.Instance.HideMenuNow();
        S.GameMode = GameMode.Online;
        GUIManager.Instance.StartGame();
    }

    public void OnRestartOnlineMultiPlayer(bool isNew)
    {
        OnlineEndPanel.Instance.Hide();
        NewRound(MultiplayerManager.Instance.CurrentSeed);
    }

    public void HideGameOver()
    {
        gameOverManager.HideGameOver();
    }

    public void PlayNextOnlineRound()
    {
        // Every active player starts their countdown at once.
        for (int i = 0; i < PlayerCount; i++)
        {
            playerManager[i].StartCountdown();
        }
    }

    public void OnOnlineEnd(int winnerId)
    {
        // The winner comes from the caller, not from playerInfo, and every player still alive is
        // frozen so their state no longer changes.
        playerManager[winnerId].OnWin();
        for (int i = 0; i < PlayerCount; i++)
        {
            if (!playerInfo[i].isDead)
            {
                playerManager[i].blacksmithManager.CanDie(false);
                playerManager[i].blacksmithManager.CanUpdate(false);
            }
        }
    }

    public void ShowOnlinePlayerEnd(int winnerId)
    {
        gameOverManager.ShowGameOver();
    }

    public void OnOnlineRematchReturnToLobby()
    {
        gameOverManager.HideGameOver();
    }
}
