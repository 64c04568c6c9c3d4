/*
 * Runs menus, popups and the game-state machine as a scene singleton, and loads and saves
 * persistent values. Initialize starts a coroutine that spreads setup over several frames and then
 * clears isInitialize, which until then mutes the tap sounds. StateGame is the hub: the play
 * buttons move it from inMenu to isLock, StartGame proceeds only from isLock and calls
 * GameManager.NewGame, and the setter enables input only for inGameGamer. Several methods write
 * the stateGame field directly and skip that effect. Update shows the cursor when the mouse moves
 * and hides it again after a delay.
 */
using System.Collections;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
	static GUIManager instance;
	public Animator animatorPanelMenu;
	public Animator animatorPanelPopupExit;
	public Animator animatorPanelPopupSettings;
	public Animator animatorPanelPopupShop;
	public MenuHero menuHero;
	public Animator animatorMaskScene;
	public Text text_DebugXml;
	public Text text_Name_character;
	public Text text_Amount_horseshoes_game;
	public Text text_Amount_horseshoes_game_shop;
	public CanvasGroup panelDebug;

	StateMenu stateMenu;
	Menus panelMenu;

	public PausePopupPanel pauseManager;
	public TutorialManager tutorialManager;
	public SettingsManager settingsManager;
	public ShopManager shopManager;
	public AudioManager audioManager;
	public MenuAvatarPanel menuAvatarPanel;

	StateGame stateGame;

	public PCMenuButtons[] pcMenuButtons;

    /// <summary>
    /// Finds the GUIManager in the scene on first use and caches it. Throws UnityException if the
    /// scene has none.
    /// </summary>
    public static GUIManager Instance 
	{
        get 
        {
            if(instance == null) 
            {
                instance = FindObjectOfType(typeof(GUIManager)) as GUIManager;
     
                if (instance == null) 
                {
                    throw new UnityException("GUIManager not found");
                }
            }
    
            return instance;
        }
    }
	public StateMenu StateMenu 
	{
		get{return stateMenu;}
		set{stateMenu = value;}
	}
	public Menus PanelMenu 
	{
		get{return panelMenu;}
		set{panelMenu = value;}
	}
	public StateGame StateGame 
	{
		get{return stateGame;}
		set
		{ 
			stateGame = value;

			// Only inGameGamer has an effect here, and only when the property is used, not the
			// field.
			switch(stateGame) 
			{
				case StateGame.inGameGamer:
								GameManager.Instance.EnableInput();
								break;
			}
		}
	}

	public bool IsInGame() 
	{
		if(StateGame == StateGame.inGame ||
				StateGame == StateGame.inGameGamer ||
				StateGame == StateGame.inGameTutorial)
			return true;
		else 
			return false;
	}

	StateGame oldStateGame;
	public StatisticPanel statPanel;
	public MyButton SettingsButton;
	/// <summary>
	/// Starts true, so button taps stay silent until EndInitializeGame clears it.
	/// </summary>
	bool isInitialize = true;

	public bool Isinitializing() {
		return isInitialize;
	}

	public void Initialize()
	{
		StartCoroutine("InitializeCoroutine");
	}

	IEnumerator InitializeCoroutine()
	{
		LaunchGame();
		GameManager.Instance.DisableInput();
		// Must run before any saved value is read below.
		MyPlayerPrefs.Initialize();
		
		// Any value of 0 or below resets the skill, including the -1 passed as the default.
		if(SaveManager.GetIntValue(IntKeys.LastSkill, -1) <= 0) {
			SaveManager.ResetSkill();
		}
		
		menuAvatarPanel.Initialize();
		MultiplayerManager.Instance.Initialize();

		InitializeVariablesFromSaved();

		// Each yield return null resumes on the next frame, so the settings, menu and shop setup
		// run on successive later frames.
		yield return null;
		yield return null;

		settingsManager.InitializeSettings();

		yield return null;
		yield return null;

		// InitializeMenu runs as its own coroutine. This one goes on after two frames, while the
		// menu waits five frames before firing its show triggers.
		StartCoroutine(InitializeMenu());

		yield return null;
		yield return null;

		shopManager.InitializationShopManager();

		yield return null;
		
		EndInitializeGame();

		yield return null;

		// The comparison ignores case, so On or ON also shows the debug panel.
		if(S.onOffShowDebugText.ToLower() == "on") {
			text_DebugXml.text = S.xmlVersion;
			panelDebug.alpha = 1;
		} else {
			panelDebug.alpha = 0;
		}

		// Reads with default 0 and adds one, so a first read of 0 stores 1.
		int count = SaveManager.GetIntValue(IntKeys.LaunchTimes, 0) + 1;
		SaveManager.SetIntValue(IntKeys.LaunchTimes, count);

		AchievementsManager.CheckSaveAchievements();
	}

	IEnumerator InitializeMenu() 
	{
		stateGame = StateGame.inMenu;
		// S.lastSelectedCharacter must be a valid index into S.characterNames. It is loaded from
		// the lsc key in InitializeVariablesFromSaved, which runs frames earlier.
		text_Name_character.text = S.characterNames[S.lastSelectedCharacter].ToUpper();
		text_Amount_horseshoes_game.text = S.amountHorseshoeGame.ToString();

		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		animatorPanelMenu.SetTrigger("show_menu");
		animatorMaskScene.SetTrigger("hide_mask");
	}

	void LaunchGame() 
	{
		isInitialize = true;
		S.launchDateGame = System.DateTime.Now;
	}

	void EndInitializeGame() 
	{
		isInitialize = false;
		// Overwrites the time LaunchGame stamped, so S.launchDateGame ends up holding the end of
		// initialization.
		S.launchDateGame = System.DateTime.Now;
	}
	
	public void SetHorseshoeGame(int setValue) 
	{
		S.amountHorseshoeGame = setValue;
		// No Save call here. InitializeVariablesFromSaved and GameOverManager call
		// MyPlayerPrefs.Save later.
		MyPlayerPrefs.SetInt("ah", S.amountHorseshoeGame);
		text_Amount_horseshoes_game.text = setValue.ToString();
		text_Amount_horseshoes_game_shop.text = setValue.ToString();
	}

	public void ShowMenu(bool visible) 
	{
		if(visible) {
			// Each show resets the opposite Animator trigger, because a trigger left set would
			// fire the other transition later.
			animatorPanelMenu.ResetTrigger("play_game");
			animatorPanelMenu.SetTrigger("show_menu");
			StateMenu = StateMenu.inMain;
			StateGame = StateGame.inMenu;

			// Focus depends on the mode. Single selects the first button of set 0, Local the first
			// of set 1 and Online the third of set 1, so pcMenuButtons needs at least two entries.
			switch(S.GameMode) {
				case GameMode.Single: 
							pcMenuButtons[0].SetThisActive();
							InputHandlerManager.Instance.SetSelectedGameObject(pcMenuButtons[0].MenuButtons[0]);
							break;
				case GameMode.Local:
							pcMenuButtons[1].SetThisActive();
							InputHandlerManager.Instance.SetSelectedGameObject(pcMenuButtons[1].MenuButtons[0]);
							break;
				case GameMode.Online:
							pcMenuButtons[1].SetThisActive();
							InputHandlerManager.Instance.SetSelectedGameObject(pcMenuButtons[1].MenuButtons[2]);
							break;
			}
		} else {
			animatorPanelMenu.ResetTrigger("show_menu");
			animatorPanelMenu.SetTrigger("play_game");

			// The hero is hit 0.6 s after the menu hides, and only when leaving the main menu.
			if(StateMenu == StateMenu.inMain) {
				StartCoroutine(IEHitHero());
			}
		}
	}

	public void HideMenuNow() 
	{
		animatorPanelMenu.ResetTrigger("play_game");
		animatorPanelMenu.ResetTrigger("show_menu");
		// Jumps straight to the hidden idle state on layer 0 and skips transitions.
		animatorPanelMenu.Play("Menu_idle_hide", 0);
		stateMenu = StateMenu.inMain;
	}

	public void ShowHero()
	{	
		GameManager.Instance.OnMenuShow();
		menuHero.Show();
	}

	IEnumerator IEHitHero()
	{
		yield return new WaitForSeconds(0.6f);
		menuHero.HitHero();
	}

	public void ShowOnlineLobbyPanel()
	{
		stateMenu = StateMenu.inOnlineLobby;
		OnlineLobbyPanel.Instance.Show();
	}

	public int RandomizeNewSeed()
	{
		// Ticks are 100 ns units. The remainder by Int32.MaxValue lies between 0 and 2147483646,
		// so the cast cannot overflow.
		return (int) (System.DateTime.Now.Ticks % System.Int32.MaxValue);
	}

	public void BeforeStartGame()
	{
		menuHero.Hide();
	}
	public void StartGame() 
	{
		// Proceeds only after PressButtonPlay or PressButtonPlaySplitScreen has set isLock; in any
		// other state the call is ignored.
		if(StateGame != StateGame.isLock) {
			return;
		}

		switch(S.GameMode) 
		{
			case GameMode.Single: OnStartSingleGame(); break;
			case GameMode.Local: OnStartLocalGame(); break;
			case GameMode.Online: OnStartOnlineGame(); break;
		}
	}

	void OnStartSingleGame()
	{
		BeforeStartGame();
		AvatarsManager.Instance.HideAvatars();

		GameManager.Instance.NewGame(1, RandomizeNewSeed());
	}

	void OnStartLocalGame()
	{
		BeforeStartGame();
		AvatarsManager.Instance.HideAvatars();

		GameManager.Instance.NewGame(2, RandomizeNewSeed());
	}

	void OnStartOnlineGame()
	{
		BeforeStartGame();

		// Online games take the player count from the lobby and use MultiplayerManager.CurrentSeed
		// instead of a local seed, and the avatars are not hidden.
		GameManager.Instance.NewGame(MultiplayerManager.Instance.GetNumLobbyMembers(), MultiplayerManager.Instance.CurrentSeed);
		
	}


	public void PressButtonPauseInGame(bool setPause)
	{
		// Pause exists only in Single mode. The tap sound below plays even when the state check
		// then rejects the press.
		if(S.GameMode != GameMode.Single){
			return;
		}

		if(!isInitialize) {
			audioManager.AudioTapButton();
		}

		if(StateGame == StateGame.inGameOver || StateGame == StateGame.isLock) {
			return;
		}
		
		if(setPause) {
			oldStateGame = StateGame;
			// Keeps the state from before the pause in oldStateGame and the pause start in
			// S.timePause.
			StateGame = StateGame.isPause;
			pauseManager.Show();
			S.timePause = System.DateTime.Now;
			
		} else {
			// Restored through the field, so the setter does not enable input again.
			stateGame = oldStateGame;
			pauseManager.Hide();
			// Adds the paused span in milliseconds: a 2.5 s pause adds 2500 to S.minusTimePause.
			S.minusTimePause += (System.DateTime.Now - S.timePause).TotalMilliseconds;
		}
	}

	public void PressButtonMenu() 
	{
		if(!isInitialize) {
			audioManager.AudioTapButton();
		}
		PlayAudioTapButton();
		// Resumes through PressButtonPauseInGame, which does nothing outside Single mode or while
		// the state is inGameOver or isLock.
		PressButtonPauseInGame(false);
	}

	public void OnSearchGamesButton()
	{
		Instance.PlayAudioTapButton();

		MultiplayerManager.Instance.SearchGames();
	}

	public void OnCreateGameButton()
	{
		Instance.PlayAudioTapButton();

		MultiplayerManager.Instance.TryCreateLobby();
	}

	public void PlayAudioTapButton() 
	{
		if(!isInitialize) {
			audioManager.AudioTapButton();
		}
	}

	public void PressButtonPlay() 
	{
		// Ignored unless the state is inMenu. Input stays disabled until the state becomes
		// inGameGamer through the property.
		if(stateGame == StateGame.inMenu)
		{
			S.GameMode = GameMode.Single;

			GameManager.Instance.DisableInput();
			InputHandlerManager.Instance.SetSelectedGameObject(null);
			ShowMenu(false);
			// isLock is the state StartGame waits for. It is written to the field, so the setter
			// does not run.
			stateGame = StateGame.isLock;
			GUIManager.Instance.HideCursor();
			PlayAudioTapButton();
		}
	}

	public void PressButtonPlaySplitScreen()
	{
		if(stateGame == StateGame.inMenu)
		{
			S.GameMode = GameMode.Local;

			GameManager.Instance.DisableInput();
			InputHandlerManager.Instance.SetSelectedGameObject(null);
			ShowMenu(false);
			stateGame = StateGame.isLock;
			 GUIManager.Instance.HideCursor();
			PlayAudioTapButton();
		}
	}

	public void PressButtonAchievements()
	{
		PlayAudioTapButton();
		Platform.Current.ShowAchievements();
	}

	public void PressButtonScoring()
	{
		PlayAudioTapButton();
		Platform.Current.ShowLeaderboards();
	}

	public void PressButtonHead(bool visible)
	{
		Debug.Log("Pressed head");
		PlayAudioTapButton();
		// Delay blocks input for 0.3 s while the popup animates.
		StartCoroutine(Delay());

		if(visible) {
			StateMenu = StateMenu.inShop;
			animatorPanelPopupShop.ResetTrigger("hide_popup");
			animatorPanelPopupShop.SetTrigger("show_popup");
			shopManager.OnShow();
			InputHandlerManager.Instance.SetSelectedGameObject(null);
		} else {
			StateMenu = StateMenu.inMain;
			animatorPanelPopupShop.ResetTrigger("show_popup");
			animatorPanelPopupShop.SetTrigger("hide_popup");
			shopManager.SetInformationNewCharacter(false);
			// On close, focus goes to the shop button of the single end panel after a game over,
			// and to the menu's shop button otherwise.
			if(StateGame == StateGame.inGameOver) 
			{
				InputHandlerManager.Instance.SetSelectedGameObject(
					GameManager.Instance.gameOverManager.singleEndPanel.buttons[(int)SingleEndPanel.ButtonType.Shop]);
			}
			else
			{
				InputHandlerManager.Instance.SetSelectedGameObject(ShopManager.Instance.ShopButton);
			}
		}
	}

	public void PressButtonCreateGame()
	{

	}

	public void PressButtonHeadInGameOver()
	{
		PlayAudioTapButton();
		animatorPanelPopupShop.ResetTrigger("hide_popup");
		animatorPanelPopupShop.SetTrigger("show_popup");
		shopManager.OnShow();

		StateMenu = StateMenu.inShopFromGameOver;
	}

	public void PressButtonHit()
	{
		tutorialManager.ButtonHit();
	}

	public void PressButtonCatch()
	{
		tutorialManager.ButtonCatch();
	}

	public void PressButtonXTutorial()
	{
		if(!isInitialize) {
			audioManager.AudioTapButton();
		}

		tutorialManager.ButtonX();
	}

	public void PressButtonPodium()
	{
		if(!isInitialize) {
			audioManager.AudioTapButton();
		}

		statPanel.Show();
	}

	public void PressButtonSettings(bool visible)
	{
		if(!isInitialize) {
			audioManager.AudioTapButton();
		}

		if(visible) {
			StateMenu = StateMenu.inSettings;
			statPanel.OnBack();
			settingsManager.HideApplyPanel();
			
			StartCoroutine(Delay());
			animatorPanelPopupSettings.ResetTrigger("hide_popup");
			animatorPanelPopupSettings.SetTrigger("show_popup");

			settingsManager.SelectButton();
		} else {
			StateMenu = StateMenu.inMain;
			StartCoroutine(Delay(SettingsButton));
			animatorPanelPopupSettings.ResetTrigger("show_popup");
			animatorPanelPopupSettings.SetTrigger("hide_popup");
		}
	}

	/// <summary>
	/// Disables input, waits 0.3 s of scaled time, then enables input whatever its earlier state
	/// was, and selects button if one was given.
	/// </summary>
	IEnumerator Delay(MyButton button = null) 
	{
		GameManager.Instance.DisableInput();
		yield return new WaitForSeconds(0.3f);
		GameManager.Instance.EnableInput();

		if(button != null) {
			InputHandlerManager.Instance.SetSelectedGameObject(button);
		}
	}

	public void CheckNewUnlockedCharacters() 
	{
		
	}

	public void PopupExitGame(bool visible)
	{
		
	}
	
	public void ExitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Each value follows one pattern. If the key exists, the value is loaded into S; otherwise the
	/// current S value is stored as the default. One Save at the end covers all of them.
	/// </summary>
	public void InitializeVariablesFromSaved()
	{
		// Amount of horseshoes
		if(MyPlayerPrefs.HasKey("ah")) {
			S.amountHorseshoeGame = MyPlayerPrefs.GetInt("ah", 0);
			SetHorseshoeGame(S.amountHorseshoeGame);
		} else {
			MyPlayerPrefs.SetInt("ah", S.amountHorseshoeGame);
			// With no saved key the count ends at 0, because SetHorseshoeGame(0) overwrites both S
			// and the stored value.
			SetHorseshoeGame(0);
		}

		//Last character selected
		if(MyPlayerPrefs.HasKey("lsc")) {
			S.lastSelectedCharacter = MyPlayerPrefs.GetInt("lsc", 0);
		} else {
			MyPlayerPrefs.SetInt("lsc", S.lastSelectedCharacter);
		}

		//Best amount strokes
		if(MyPlayerPrefs.HasKey("bcsg")) {
			S.bestCounterStrokesGameplay = MyPlayerPrefs.GetInt("bcsg", 0);
		} else {
			MyPlayerPrefs.SetInt("bcsg", S.bestCounterStrokesGameplay);
		}

		//Last amount strokes
		if(MyPlayerPrefs.HasKey("lcsg")) {
			S.SetLastCounterStrokesGameplay(0, MyPlayerPrefs.GetInt("lcsg", 0));
		} else {
			MyPlayerPrefs.SetInt("lcsg", S.GetLastCounterStrokesGameplay(0));
		}

		//Volume Music
		if(MyPlayerPrefs.HasKey("vm")) {
			S.volumeMusic = MyPlayerPrefs.GetFloat("vm", 0f);
		} else {
			MyPlayerPrefs.SetFloat("vm", S.volumeMusic);
		}

		//Volume Sound
		if(MyPlayerPrefs.HasKey("vs")) {
			S.volumeSound = MyPlayerPrefs.GetFloat("vs", 0f);
		} else {
			MyPlayerPrefs.SetFloat("vs", S.volumeSound);
		}

		//First run new version
		if(MyPlayerPrefs.HasKey("frnv")) {
			// Stored as 1 or 0. Any other stored number reads as false.
			S.firstRunNewVersion = MyPlayerPrefs.GetInt("frnv", 0) == 1 ? true : false;
		} else {
			MyPlayerPrefs.SetInt("frnv", S.firstRunNewVersion ? 1 : 0);
		}

		//Best time
		if(MyPlayerPrefs.HasKey("btg")) {
			S.bestTimeGameplay = MyPlayerPrefs.GetInt("btg", 0);
		} else {
			// Stored as an int, so any fractional part of S.bestTimeGameplay is dropped.
			MyPlayerPrefs.SetInt("btg", (int) S.bestTimeGameplay);
		}

		InitializeCharacterSelected();
		InitializeCharacterUnlock();
		InitializeNewCharacterUnlock();

		MyPlayerPrefs.Save();
	}

	void InitializeCharacterSelected() 
	{
		if(MyPlayerPrefs.HasKey("cs")) {
			S.SetSelectedCharacter(0, MyPlayerPrefs.GetInt("cs", 0));
		} else {
			SaveCharacterSelected();
		}
	}

	public void SaveCharacterSelected() 
	{
		MyPlayerPrefs.SetInt("cs", S.GetSelectedCharacter(0));
	}

	void InitializeCharacterUnlock() 
	{
		
	}

	public void SaveCharacterUnlock() 
	{
		
	}

	void InitializeNewCharacterUnlock() 
	{
		if(MyPlayerPrefs.HasKey("ncu")) {
			string arrayValues = MyPlayerPrefs.GetString("ncu", string.Empty).Trim();
			// Example: stored 1,0,,1 with five slots sets slots 0, 1 and 3, skips the empty slot 2
			// and leaves slot 4 unchanged. A non-numeric entry makes int.Parse throw.
			string[] values = arrayValues.Split(',');

			for(int i = 0; i < S.newCharacterUnlock.Length; i++) {
				if(values.Length > i && values[i] != string.Empty) {
					S.newCharacterUnlock[i] = int.Parse(values[i].Trim());
				}
			}

		} else {
			SaveNewCharacterUnlock();
		}
	}

	public void SaveNewCharacterUnlock() 
	{
		// Joins the values with commas, so {1, 0, 2} becomes 1,0,2, the form parsed above. An
		// empty array gives an empty string.
		string setValue = string.Empty;

		for(int i = 0; i < S.newCharacterUnlock.Length; i++) {
			if(i == 0) {
				setValue += S.newCharacterUnlock[i].ToString();
			} else {
				setValue = setValue + "," + S.newCharacterUnlock[i].ToString();
			}
		}

		MyPlayerPrefs.SetString("ncu", setValue);
	}


	Vector3 lastMousePos;
	public void HideCursor()
	{
		if(Cursor.visible)
		{
			Cursor.visible = false;
			// The position at hiding time is the baseline HandleMouseUpdate measures movement
			// from.
			lastMousePos = Input.mousePosition;
		}
	}

	public void ShowCursor()
	{
		if(!Cursor.visible)
		{
			Cursor.visible = true;

			if(InputAdapter.Instance.JoystickCount > 0)
			{
				// Stopping by name first keeps a single hide timer running.
				StopCoroutine("CursorHideDelay");
				StartCoroutine("CursorHideDelay");
			}


		}
	}

	IEnumerator CursorHideDelay() 
	{
		yield return new WaitForSeconds(3);

		HideCursor();
	}

	void Update()
	{
		// The mouse is not tracked in the intro, lock and tutorial states.
		if(StateGame != StateGame.inGameIntro &&
			StateGame != StateGame.isLock &&
			StateGame != StateGame.inGameIntro &&
			StateGame != StateGame.inGameTutorial)
		{
			HandleMouseUpdate();
		}
	}

	void HandleMouseUpdate()
	{
		Vector3 mousePos = Input.mousePosition;
		
		// The baseline moves only while the cursor is visible, so small moves add up: 6 px and
		// then another 6 px in the same direction show a hidden cursor.
		if(Vector2.Distance(lastMousePos, mousePos) > 10)
		{
			if(Cursor.visible)
			{
				lastMousePos = Input.mousePosition;

				// While the cursor is visible, each large move restarts the 3 s hide timer if a
				// joystick is attached or a game is running; otherwise the cursor stays shown.
				if(InputAdapter.Instance.JoystickCount > 0 ||
					IsInGame())
				{
					StopCoroutine("CursorHideDelay");
					StartCoroutine("CursorHideDelay");
				}
			}
			else
			{
				ShowCursor();
			}
		}
	}

}
