// The host's part, building what Unity's scene files would: the game scene (managers, menu, popups, end panels, lobby, status bar, four boards).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameSceneBuilder
{
	public static void Build()
	{
		B.Camera("Main Camera").gameObject.tag = "MainCamera";
		B.Go("EventSystem").AddComponent<EventSystem>();
		B.Go("Screen").AddComponent<SelectionPrinter>();

		BlacksmithCostumesBank bank = B.Go("Costumes").AddComponent<BlacksmithCostumesBank>();
		bank.costumesString = new CostumePath[S.characterNames.Length];
		for (int i = 0; i < bank.costumesString.Length; i++)
		{
			bank.costumesString[i] = new CostumePath();
			foreach (var f in typeof(CostumePath).GetFields()) f.SetValue(bank.costumesString[i], "Costumes/" + (Characters)i + "/" + f.Name);
		}

		AudioManager audio = B.Go("Audio").AddComponent<AudioManager>();
		audio.audioSourceMusic = B.Add<AudioSource>("Music", audio.transform);
		audio.audioSourceMusic.clip = B.Clip("music");
		audio.audioSourceMusic.loop = true;
		audio.audioSourceSound = B.Add<AudioSource>("Sound", audio.transform);
		foreach (var f in typeof(AudioManager).GetFields()) if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, B.Clip(f.Name));

		GameManager game = B.Go("GameManager").AddComponent<GameManager>();
		game.avatarsSprite = new Sprite[SaveManager.MaxLevel];
		for (int i = 0; i < game.avatarsSprite.Length; i++) game.avatarsSprite[i] = new Sprite { name = "Avatar " + (Characters)i };
		InputHandlerManager input = B.Go("InputHandlerManager").AddComponent<InputHandlerManager>();

		// The menu: its clips call StartGame when Play has hidden it and ShowHero when it is shown.
		GameObject menu = B.Go("Menu");
		GUIManager gui = menu.AddComponent<GUIManager>();
		gui.animatorPanelMenu = B.Anim(menu, ("show_menu", 0.5f, "ShowHero"), ("play_game", 1f, "StartGame"));
		gui.audioManager = audio;
		gui.animatorMaskScene = B.Anim("Mask", menu.transform);
		gui.animatorPanelPopupExit = B.Anim("Exit popup", menu.transform);
		gui.panelDebug = B.Group("Debug", menu.transform);
		gui.text_DebugXml = B.Txt("Debug", gui.panelDebug.transform);
		gui.text_Name_character = B.Txt("Character", menu.transform);
		gui.text_Amount_horseshoes_game = B.Txt("Horseshoes", menu.transform);

		MenuAvatarPanel avatar = gui.menuAvatarPanel = B.Add<MenuAvatarPanel>("Player avatar", menu.transform);
		avatar.avatarParent = B.Go("Player avatar frame", avatar.transform);
		avatar.avatarRenderer = B.Img("Player picture", avatar.avatarParent.transform);
		avatar.avatarName = B.Txt("Player name", avatar.avatarParent.transform);
		avatar.avatarSkill = B.Txt("Skill", avatar.avatarParent.transform);
		avatar.avatarRank = B.Txt("Rank", avatar.avatarParent.transform);
		avatar.borderSprite = B.Img("Player border", avatar.avatarParent.transform);
		avatar.avatarDefaultTex = B.Tex("default_avatar");
		avatar.notYetText = B.Go("Rank not yet", avatar.avatarParent.transform);
		avatar.bkgTransform = B.Go("Player avatar background", avatar.transform).transform;

		MenuHero hero = gui.menuHero = B.Add<MenuHero>("Menu hero", menu.transform);
		hero.blacksmithCostumes = B.Rig("Menu blacksmith", hero.transform, out hero.animatorBlacksmith);

		// Main menu: Play, Multiplayer, Exit, then the icons Settings (gear), Shop (head), statistics (podium), achievements, leaderboards.
		PCMenuButtons main = B.Add<PCMenuButtons>("Main buttons", menu.transform);
		PCMenuButtons multi = B.Add<PCMenuButtons>("Multiplayer buttons", menu.transform, false);
		gui.pcMenuButtons = new[] { main, multi };
		main.OtherMenu = multi.gameObject;
		multi.OtherMenu = main.gameObject;
		Transform m = main.transform;
		MyButton play = B.Btn("Play", m, gui.PressButtonPlay);
		MyButton toMulti = B.Btn("Multiplayer", m, main.OnChangeMenuPressed);
		MyButton exit = B.Btn("Exit", m, gui.ExitGame);
		MyButton gear = gui.SettingsButton = B.Btn("Settings", m, () => gui.PressButtonSettings(true));
		MyButton head = B.Btn("Shop", m, () => gui.PressButtonHead(true));
		MyButton podium = B.Btn("Statistics", m, gui.PressButtonPodium);
		MyButton achievements = B.Btn("Achievements", m, gui.PressButtonAchievements);
		MyButton leaderboards = B.Btn("Leaderboards", m, gui.PressButtonScoring);
		main.MenuButtons.AddRange(new Button[] { play, toMulti, exit, gear, head, podium, achievements, leaderboards });
		B.Column(play, toMulti, exit, gear);
		B.Row(gear, head, podium, achievements, leaderboards);
		foreach (MyButton b in new[] { head, podium, achievements, leaderboards }) B.Link(b, up: exit);

		// Multiplayer menu: split screen, search games, create game, back (settings and shop stay in the main menu).
		Transform mm = multi.transform;
		MyButton split = B.Btn("Split screen", mm, multi.OnSplitscreenPressed);
		MyButton search = B.Btn("Search games", mm, gui.OnSearchGamesButton);
		MyButton create = B.Btn("Create game", mm, gui.OnCreateGameButton);
		MyButton back = B.Btn("Back", mm, multi.OnChangeMenuPressed);
		multi.MenuButtons.AddRange(new Button[] { split, search, create, gear, head, back });
		B.Column(split, search, create, back);

		SplitscreenPanel splitPanel = B.Add<SplitscreenPanel>("Split screen popup", menu.transform);
		main.splitscreenPanel = multi.splitscreenPanel = splitPanel;
		splitPanel.thisAnimator = splitPanel.gameObject.AddComponent<Animator>();
		splitPanel.playButton = B.Btn("Play split screen", splitPanel.transform, splitPanel.OnPlay);
		B.Row(splitPanel.playButton, B.Btn("Back from split screen", splitPanel.transform, splitPanel.OnBack));

		SettingsManager settings = gui.settingsManager = B.Add<SettingsManager>("Settings popup", menu.transform);
		gui.animatorPanelPopupSettings = settings.gameObject.AddComponent<Animator>();
		Transform st = settings.transform;
		settings.textVolumeMusic = B.Txt("Music volume", st);
		settings.textVolumeSound = B.Txt("Sound volume", st);
		MyButton musicDown = settings.firstButton = B.Btn("Music down", st, settings.OnMusicDown);
		MyButton musicUp = B.Btn("Music up", st, settings.OnMusicUp);
		MyButton soundDown = B.Btn("Sound down", st, settings.OnSoundDown);
		MyButton soundUp = B.Btn("Sound up", st, settings.OnSoundUp);
		MyButton reset = settings.resetButton = B.Btn("Reset stats", st, settings.ShowApplyPanel);
		MyButton settingsBack = B.Btn("Back from settings", st, () => gui.PressButtonSettings(false));
		B.Column(musicDown, soundDown, reset, settingsBack);
		B.Column(musicUp, soundUp, reset);
		B.Row(musicDown, musicUp);
		B.Row(soundDown, soundUp);
		settings.animatorApplyPanel = B.Anim("Reset stats popup", st);
		Transform ap = settings.animatorApplyPanel.transform;
		settings.cancelButton = B.Btn("Cancel", ap, settings.HideApplyPanel);
		B.Row(B.Btn("Apply", ap, settings.OnApply), settings.cancelButton);

		ShopManager shop = gui.shopManager = B.Add<ShopManager>("Shop popup", menu.transform);
		gui.animatorPanelPopupShop = shop.gameObject.AddComponent<Animator>();
		shop.ShopButton = head;
		shop.newCharacterInfo = B.Go("New character", head.transform);
		shop.heroCostume = B.Rig("Shop blacksmith", shop.transform, out _);
		shop.textHeroName = B.Txt("Shop character", shop.transform);
		shop.textHeroState = B.Txt("Shop character state", shop.transform);
		shop.selectButton = B.Btn("Select character", shop.transform, shop.OnSelectHero);
		B.Btn("Previous character", shop.transform, shop.OnPrevHero);
		B.Btn("Next character", shop.transform, shop.OnNextHero);
		B.Btn("Close shop", shop.transform, () => gui.PressButtonHead(false));
		gui.text_Amount_horseshoes_game_shop = B.Txt("Shop horseshoes", shop.transform);

		StatisticPanel stats = gui.statPanel = B.Add<StatisticPanel>("Statistics popup", menu.transform);
		stats.thisAnimator = stats.gameObject.AddComponent<Animator>();
		stats.backButton = B.Btn("Back from statistics", stats.transform, stats.OnBack);
		stats.textPlays = B.Txt("Plays", stats.transform);
		stats.textDeaths = B.Txt("Deaths", stats.transform);
		stats.textHits = B.Txt("Hits", stats.transform);
		stats.textWins = B.Txt("Wins", stats.transform);
		stats.textOnlineMatches = B.Txt("Online matches", stats.transform);
		stats.textBestScore = B.Txt("Best score", stats.transform);
		stats.textBestTime = B.Txt("Best time", stats.transform);
		stats.textLevel = B.Txt("Level", stats.transform);

		// The tutorial: panel 1's clips switch its content, panel 2's clips call the steps of the TutorialManager beside it.
		GameObject tutorial1 = B.Go("Tutorial");
		GameObject tutorialContent = B.Go("Tutorial content", tutorial1.transform, false);
		tutorial1.AddComponent<ClipContent>().content = new[] { tutorialContent };
		GameObject tutorial2 = B.Go("Tutorial steps");
		TutorialManager tutor = gui.tutorialManager = tutorial2.AddComponent<TutorialManager>();
		tutor.guiManager = gui;
		tutor.animatorPanelTutorial1 = B.Anim(tutorial1, ("show_panel", 0f, "ShowContent"), ("hide_panel", 0f, "HideContent"));
		tutor.animatorPanelTutorial2 = B.Anim(tutorial2,
			("show_panel", 0.5f, "Step1ShowBox1"), ("show_panel", 1f, "Step2ShowBlacksmithHammer"), ("show_panel", 1.5f, "WaitForClickButtonHit"),
			("click_hit", 0.3f, "Step4ShowBox2"), ("click_hit", 0.8f, "Step5ShowBlacksmithPliers"), ("click_hit", 1.3f, "WaitForClickButtonCatch"));
		Transform tc = tutorialContent.transform;
		tutor.spriteKoloTutorial = B.Spr("Tutorial circle", tc);
		tutor.panelToolsHammer = new[] { B.Go("Tutorial hammer key", tc), B.Go("Tutorial hammer pad button", tc) };
		tutor.panelToolsPliers = new[] { B.Go("Tutorial pliers key", tc), B.Go("Tutorial pliers pad button", tc) };
		B.Btn("Tutorial hit", tc, gui.PressButtonHit);
		B.Btn("Tutorial catch", tc, gui.PressButtonCatch);
		B.Btn("Skip tutorial", tc, gui.PressButtonXTutorial).gameObject.AddComponent<KeyButton>().key = KeyCode.X;

		GameOverManager over = game.gameOverManager = B.Go("Game over").AddComponent<GameOverManager>();
		over.guiManager = gui;
		over.singleEndPanel = SingleEnd(gui);
		over.localEndPanel = LocalEnd();
		over.onlineEndPanel = OnlineEnd();

		game.playerManager = new PlayerManager[4];
		for (int i = 0; i < 4; i++) game.playerManager[i] = PlayerBoardBuilder.Build(i, gui, over, tutor, audio);
		PlayerManager p1 = game.playerManager[0];
		input.pauseButton = p1.InGameGUI.pauseButton;
		tutor.blacksmithManager = p1.blacksmithManager;
		tutor.countdownManager = p1.countdownManager;
		tutor.moveBox = p1.moveBox;
		GroupSprite smith = p1.blacksmithCostumes.groupSprite;
		tutor.hitBlacksmith = new[] { smith.handLeft, smith.gloveLeft, smith.hammer };
		tutor.catchBlacksmithL30 = new[] { smith.handRight, smith.gloveRight, smith.pliers1 };
		tutor.catchBlacksmithL40 = new[] { smith.pliers2 };

		// The pause popup (after the boards, so that the Escape which resumes is not read again by a board): its clips show its buttons; Resume and Quit, which only the mouse reaches while paused, also answer Enter and Q.
		PausePopupPanel pause = gui.pauseManager = B.Add<PausePopupPanel>("Pause popup", menu.transform);
		Transform pc = B.Go("Pause content", pause.transform, false).transform;
		pause.gameObject.AddComponent<ClipContent>().content = new[] { pc.gameObject };
		pause.animatorPanelPopupPause = B.Anim(pause.gameObject, ("show_popup", 0f, "ShowContent"), ("hide_popup", 0f, "HideContent"));
		pause.playButton = B.Btn("Resume", pc, pause.OnButtoPlay);
		pause.playButton.gameObject.AddComponent<KeyButton>().key = KeyCode.Return;
		MyButton quit = B.Btn("Quit to menu", pc, pause.OnButtonQuit);
		quit.gameObject.AddComponent<KeyButton>().key = KeyCode.Q;
		B.Row(pause.playButton, quit);

		Online(gui, over.onlineEndPanel);
	}

	static LevelProgressBar Bar(string p, Transform parent)
	{
		LevelProgressBar bar = B.Add<LevelProgressBar>(p + "Level progress", parent);
		bar.progressBar = B.Img(p + "Level progress", bar.transform);
		bar.nextItemImage = B.Img(p + "Next character", bar.transform);
		bar.nextLevelText = B.Txt(p + "Next level", bar.transform);
		return bar;
	}

	static ResultPlayerLabel Label(string p, Transform parent)
	{
		ResultPlayerLabel l = B.Add<ResultPlayerLabel>(p, parent);
		l.playerWinsCounter = PlayerBoardBuilder.WinsCounter(p + " ", l.transform);
		l.localPlayerAvatar = PlayerBoardBuilder.LocalAvatar(p + " ", l.transform);
		l.onlinePlayerAvatar = B.Add<OnlinePlayerAvatar>(p + " Online avatar", l.transform);
		l.onlinePlayerAvatar.avatarImage = B.Img(p + " Online picture", l.onlinePlayerAvatar.transform);
		l.onlinePlayerAvatar.avatarName = B.Txt(p + " Online name", l.onlinePlayerAvatar.transform);
		l.onlinePlayerAvatar.avatarDefaultTex = B.Tex("default_avatar");
		l.onlinePlayerAvatar.borderImage = B.Img(p + " Online border", l.onlinePlayerAvatar.transform);
		l.bkgImage = B.Img(p + " Background", l.transform);
		l.scoreLabel = B.Txt(p + " Score", l.transform);
		return l;
	}

	// The single end panel: its clip starts counting the horseshoes in ("show_adding").
	static SingleEndPanel SingleEnd(GUIManager gui)
	{
		GameObject g = B.Go("Single end panel");
		SingleEndPanel e = g.AddComponent<SingleEndPanel>();
		e.thisAnimator = B.Anim(g, ("show_adding", 0.5f, "StartAddingNumbers"));
		e.levelProgressBar = Bar("End ", g.transform);
		e.textTextPlusHIT = B.Txt("End plus hit", g.transform);
		e.textPlusQuantity = B.Txt("End plus horseshoes", g.transform);
		e.textScoreQuantity = B.Txt("End score", g.transform);
		e.textBestScoreQuantity = B.Txt("End best score", g.transform);
		e.textAmountHorseshoesGame = B.Txt("End horseshoes", g.transform);
		e.cgAmountHorseshoesGameplay = B.Group("End horseshoes counting", g.transform);
		e.textAmountHorseshoesGameplay = B.Txt("End horseshoes counting", e.cgAmountHorseshoesGameplay.transform);
		e.buttons = new[] { B.Btn("End statistics", g.transform, e.OnButtonStats), B.Btn("Play again", g.transform, e.OnButtonPlay),
			B.Btn("End shop", g.transform, e.OnButtonShop), B.Btn("End quit", g.transform, e.OnButtonQuit) };
		B.Row(e.buttons);
		return e;
	}

	static LocalEndPanel LocalEnd()
	{
		GameObject g = B.Go("Round panel");
		LocalEndPanel e = g.AddComponent<LocalEndPanel>();
		e.thisAnimator = g.AddComponent<Animator>();
		e.levelProgressBar = Bar("Round ", g.transform);
		e.roundNumber = B.Txt("Round panel title", g.transform);
		e.resultPlayerLabel = new[] { Label("Round place 1", g.transform), Label("Round place 2", g.transform) };
		MyButton next = B.Btn("Next round", g.transform, e.OnButtonPlay), rematch = B.Btn("Rematch", g.transform, e.OnButtonRematch), quit = B.Btn("Round quit", g.transform, e.OnButtonQuit);
		e.buttons.AddRange(new Button[] { next, rematch, quit });
		B.Link(next, right: quit);
		B.Link(rematch, right: quit);
		return e;
	}

	static OnlineEndPanel OnlineEnd()
	{
		GameObject g = B.Go("Online end panel");
		OnlineEndPanel e = g.AddComponent<OnlineEndPanel>();
		e.thisAnimator = g.AddComponent<Animator>();
		e.levelProgressBar = Bar("Online ", g.transform);
		e.roundNumber = B.Txt("Online end title", g.transform);
		e.resultPlayerLabel = new ResultPlayerLabel[4];
		for (int i = 0; i < 4; i++) e.resultPlayerLabel[i] = Label("Online place " + (i + 1), g.transform);
		RankChangePanel rank = e.rankChangePanel = B.Add<RankChangePanel>("Rank change", g.transform);
		rank.parentObj = B.Go("Rank change frame", rank.transform, false);
		rank.redColor = new Color(0.85f, 0.2f, 0.2f);
		rank.greenColor = new Color(0.3f, 0.8f, 0.3f);
		rank.rankText = B.Txt("Rank change", rank.parentObj.transform);
		rank.skillText = B.Txt("Skill change", rank.parentObj.transform);
		e.buttons = new[] { B.Btn("Online next round", g.transform, e.OnButtonPlay), B.Btn("Online rematch", g.transform, e.OnButtonRematch),
			B.Btn("Online quit", g.transform, e.OnButtonQuit) };
		B.Link(e.buttons[0], right: e.buttons[2]);
		B.Link(e.buttons[1], right: e.buttons[2]);
		return e;
	}

	// Online: the multiplayer manager, presentation, status bar, avatars and the lobby, whose clips show its panels and call OnShow/OnHide.
	static void Online(GUIManager gui, OnlineEndPanel onlineEnd)
	{
		MultiplayerManager mp = B.Go("Multiplayer").AddComponent<MultiplayerManager>();
		mp.audioClips = new[] { B.Clip("lobby_join"), B.Clip("lobby_ready") };

		PresentationManager presentation = B.Go("Presentation").AddComponent<PresentationManager>();
		presentation.presentationPanel = new PresentationPanel[3];
		for (int i = 0; i < 3; i++)
		{
			string p = "Opponent " + (i + 1) + " ";
			PresentationPanel panel = presentation.presentationPanel[i] = B.Add<PresentationPanel>(p + "presentation", presentation.transform);
			panel.rankText = B.Txt(p + "rank", panel.transform);
			panel.winsText = B.Txt(p + "wins", panel.transform);
			panel.bestText = B.Txt(p + "best", panel.transform);
		}

		StatusBarPanel status = mp.statusBarPanel = B.Go("Status bar").AddComponent<StatusBarPanel>();
		status.parentObj = B.Go("Status bar frame", status.transform, false);
		status.statusBar = B.Add<MultiplayerStatusBar>("Status", status.parentObj.transform);
		status.statusBar.statusMsg = B.Txt("Status", status.statusBar.transform);
		status.statusBar.progressBar = B.Img("Status progress", status.statusBar.transform);
		status.statusBar.statusDots = B.Add<StatusDots>("Status dots", status.statusBar.transform, false);
		status.statusBar.statusDots.dotsText = status.statusBar.statusDots.gameObject.AddComponent<Text>();
		status.backButton = B.Btn("Status back", status.parentObj.transform, status.OnBackButton);

		AvatarsManager avatars = B.Go("Avatars").AddComponent<AvatarsManager>();
		avatars.avatars = new OnlineAvatarPanel[4];
		for (int i = 0; i < 4; i++)
		{
			string p = "Avatar " + (i + 1) + " ";
			OnlineAvatarPanel a = avatars.avatars[i] = B.Add<OnlineAvatarPanel>(p + "panel", avatars.transform);
			a.avatarParent = B.Go(p + "frame", a.transform, false);
			a.avatarTransform = a.avatarParent.transform;
			a.avatarRenderer = B.Img(p + "picture", a.avatarTransform);
			a.avatarName = B.Txt(p + "name", a.avatarTransform);
			a.avatarSkill = B.Txt(p + "skill", a.avatarTransform);
			a.avatarRank = B.Txt(p + "rank", a.avatarTransform);
			a.borderSprite = B.Img(p + "border", a.avatarTransform);
			a.avatarDefaultTex = B.Tex("default_avatar");
			a.notYetText = B.Go(p + "rank not yet", a.avatarTransform);
		}

		GameObject lobby = B.Go("Lobby");
		OnlineLobbyPanel lp = lobby.AddComponent<OnlineLobbyPanel>();
		GameObject content = B.Go("Lobby content", lobby.transform, false);
		lobby.AddComponent<ClipContent>().content = new[] { content };
		lp.animatorLobbyPanel = B.Anim(lobby, ("show_popup", 0f, "ShowContent"), ("show_popup", 0.3f, "OnShow"), ("hide_popup", 0.3f, "OnHide"), ("hide_popup", 0f, "HideContent"));
		LobbyTimerText lobbyTimer = B.Add<LobbyTimerText>("Lobby kick timer", content.transform);
		lobbyTimer.timerText = B.Txt("Lobby kick timer", lobbyTimer.transform, false);
		LobbyTimerText endTimer = B.Add<LobbyTimerText>("Online end kick timer", onlineEnd.transform);
		endTimer.timerText = B.Txt("Online end kick timer", endTimer.transform, false);
		mp.lobbyTimerText = new[] { lobbyTimer, endTimer };

		lp.playerPanel = new OnlinePlayerPanel[4];
		for (int i = 0; i < 4; i++)
		{
			string p = "Lobby P" + (i + 1) + " ";
			OnlinePlayerPanel pp = lp.playerPanel[i] = B.Add<OnlinePlayerPanel>(p + "panel", content.transform);
			pp.playerId = (PlayerID)i;
			pp.readyText = B.Txt(p + "ready", pp.transform);
			pp.blacksmithCostume = B.Rig(p + "Blacksmith", pp.transform, out _);
			pp.blacksmithObj = pp.blacksmithCostume.gameObject;
			pp.buttons = new MyButton[0];
			if (i > 0) continue;
			MyButton ready = B.Btn("Ready", pp.transform, pp.OnReady), now = B.Btn("Play now", pp.transform, pp.OnPlayNow), leave = B.Btn("Leave lobby", pp.transform, pp.OnBack);
			pp.buttons = new[] { ready, now, leave, B.Btn("Previous blacksmith", pp.transform, pp.OnPrevBlacksmith), B.Btn("Next blacksmith", pp.transform, pp.OnNextBlacksmith) };
			B.Link(ready, up: leave);
			B.Link(now, up: leave);
			B.Link(leave, down: ready);
		}
	}
}
