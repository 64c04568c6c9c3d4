/*
 * Runs one player's slot in a match. Show marks the slot active, resets its managers with a seed,
 * and lays out and enables its camera; Hide deactivates the slot and turns the camera off. Reset
 * either starts the tutorial or starts a countdown that depends on the game mode. Each frame,
 * Update reads buttons during game or tutorial states and passes hammer or pliers presses to the
 * blacksmith or to the tutorial. The other public methods forward match events such as points,
 * death and wins to the matching manager.
 */
using UnityEngine;
using SharpNeat.Utility;

public class PlayerManager : MonoBehaviour
{
    public PlayerID playerID;
	public PlayerCamera playerCamera;
	public InGameGUI InGameGUI;
	public BlacksmithCostumes blacksmithCostumes;
	public BlacksmithManager blacksmithManager;
	public BackgroundManager backgroundManager;
	public CountdownManager countdownManager;
	public BumManager bumManager;
    public MoveBox moveBox;
    [HideInInspector]
    private int currentSeed;
    [HideInInspector]
    private FastRandom randomizer;
	private bool isPlayerActive;

    public int CurrentSeed       { get { return currentSeed; } }
    public FastRandom Randomizer { get { return randomizer; } }
    
	public bool IsPlayerActive  { get { return isPlayerActive; } }
    
	void Awake()
	{
		// The camera stays off until Show computes its viewport and enables it.
		playerCamera.DisableCamera();
	}

    public void Reset(int seed, bool isNew, bool isRestart = false)
    {
        SetSeed(seed);
        InGameGUI.Reset(isNew);
        blacksmithManager.GameOverResetVariables();
        backgroundManager.SetStartBackground();
        blacksmithCostumes.SetCostumes(S.GetSelectedCharacter((int)playerID));
        // A restart goes straight to the countdown even when the tutorial would otherwise run.
        if (S.SkipTutorial || isRestart)
		{
            moveBox.RestartStage();
			if(S.GameMode == GameMode.Single)
			{
				countdownManager.StartSingleCountdown();
			}
			else if(S.GameMode == GameMode.Online)
			{
				// An online round only prepares its countdown. The environment hooks are called
				// once, from player One's manager, not once per player.
				countdownManager.PrepareCountdown(GameManager.Instance.CurrentRound + 1);

				if(playerID == PlayerID.One)
				{
					MultiplayerManager.Instance.BeforeEnvironmentLoad();
					MultiplayerManager.Instance.OnEnvironmentInitialized();
				}
			}
			else
			{
				countdownManager.StartCountdown(GameManager.Instance.CurrentRound + 1);
			}
		}
		else
		{
			GUIManager.Instance.tutorialManager.StartTutorial();
		}
    }

	public void StartCountdown()
	{
		countdownManager.StartCountdown();
	}

    public void Clear()
    {
        blacksmithManager.GameOverResetVariables();
    }

    public void Show(int seed, bool isNew)
    {
		isPlayerActive = true;
        Reset(seed, isNew);
        // Reset runs before the viewport is set, so the player's state is ready before its camera
        // turns on.
        playerCamera.CalculateCameraViewport((int)playerID);
        playerCamera.EnableCamera();
    }

    public void Hide()
    {
		isPlayerActive = false;
        playerCamera.DisableCamera();
    }

    public void SetSeed(int seed)
    {
        currentSeed = seed;
        randomizer = new FastRandom(seed);
    }

    void Update()
    {
		if (!isPlayerActive)
			return;

        // In game states, a dead player's presses are ignored. The tutorial state is checked
        // separately and does not look at death.
        if (GUIManager.Instance.StateGame == StateGame.inGame || GUIManager.Instance.StateGame == StateGame.inGameGamer)
        {
            // Если мертв, то не обрабатываем нажатия
            if (GameManager.Instance.IsPlayerDead((int)playerID))
                return;

            HandleInput();
        }

        if (GUIManager.Instance.StateGame == StateGame.inGameTutorial)
        {
            HandleTutorialInput();
        }
    }

    public void OnPoint(float value)
    {
        blacksmithManager.UpdateProgress(value);
    }

	public void OnDied(TypeGameOver typeGameOver)
	{
		blacksmithManager.StartOnlineGameOver(typeGameOver);
	}

	public void OnWin()
	{
        blacksmithManager.Win();
		InGameGUI.RefreshWinsCount();
	}

    private void HandleInput()
    {
        // Обрабатываем нажатия
        bool leftHammer = false;
        bool rightPliers = false;

		// In Single and Online modes, this manager refreshes inputs for PlayerID One, Two and
		// Four, then reads the parameterless press checks. In Online mode only player One's
		// manager gets this far. Local mode reads each player's own device.
		switch (S.GameMode) 
		{
		case GameMode.Single:
		case GameMode.Online:

			if(S.GameMode == GameMode.Online && playerID != PlayerID.One)
				return;

            InputHandlerManager.Instance.UpdateBlacksmithInputs(PlayerID.One);
            InputHandlerManager.Instance.UpdateBlacksmithInputs(PlayerID.Two);
            InputHandlerManager.Instance.UpdateBlacksmithInputs(PlayerID.Four);

			leftHammer = InputHandlerManager.Instance.PressedLeftHammer();
			rightPliers = InputHandlerManager.Instance.PressedRightPliers();
			break;

		case GameMode.Local:
            InputHandlerManager.Instance.UpdateBlacksmithInputs(playerID);
            leftHammer = InputHandlerManager.Instance.PressedLeftHammer(playerID);
            rightPliers = InputHandlerManager.Instance.PressedRightPliers(playerID);
			break;
		}

        // If both buttons are pressed in the same frame, only the hammer is handled, because of
        // the return.
        if (leftHammer)
        {
            blacksmithManager.PressButtonLeftHammer();
            return;
        }

        if (rightPliers)
        {
            blacksmithManager.PressButtonRightPliers();
            return;
        }
    }

    private void HandleTutorialInput()
    {
        // Обрабатываем нажатия
        bool leftHammer = false;
        bool rightPliers = false;

		// Local mode has no case here, so presses are never read during the tutorial in Local
		// mode.
		switch (S.GameMode) 
		{
		case GameMode.Single:
		case GameMode.Online:
			
			if(S.GameMode == GameMode.Online && playerID != PlayerID.One)
				return;

			InputHandlerManager.Instance.UpdateBlacksmithInputs(PlayerID.One);
			InputHandlerManager.Instance.UpdateBlacksmithInputs(PlayerID.Two);
			InputHandlerManager.Instance.UpdateBlacksmithInputs(PlayerID.Four);

			// A press counts only for the step the tutorial is currently waiting for.
			if(GUIManager.Instance.tutorialManager.IsWaitingForHit)
				leftHammer = InputHandlerManager.Instance.PressedLeftHammer();

			if(GUIManager.Instance.tutorialManager.IsWaitingForCatch)
				rightPliers = InputHandlerManager.Instance.PressedRightPliers();
			break;
		}

        if (leftHammer)
        {
            GUIManager.Instance.PressButtonHit();
            return;
        }

        if (rightPliers)
        {
            GUIManager.Instance.PressButtonCatch();
            return;
        }
    }

	public void SetHorseshoeGameplay(int addValue, bool save)
	{
		InGameGUI.SetHorseshoeGameplay(addValue, save);
	}
}
