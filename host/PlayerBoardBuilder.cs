// The host's part, building what Unity's scene files would: one player's board (camera, background, blacksmith, conveyor, anvil, countdown, HUD).
using UnityEngine;
using UnityEngine.UI;

static class PlayerBoardBuilder
{
	public static PlayerManager Build(int id, GUIManager gui, GameOverManager gameOver, TutorialManager tutorial, AudioManager audio)
	{
		string p = "P" + (id + 1) + " ";
		GameObject root = B.Go("P" + (id + 1));
		Transform t = root.transform;
		PlayerManager pm = root.AddComponent<PlayerManager>();
		pm.playerID = (PlayerID)id;

		PlayerCamera cam = pm.playerCamera = B.Add<PlayerCamera>(p + "Camera", t);
		cam.thisCamera = cam.gameObject.AddComponent<Camera>();
		cam.borderObjs = new GameObject[4];
		for (int d = 0; d < 4; d++) cam.borderObjs[d] = B.Go(p + "Border " + ((Direction)d).ToString().ToLower(), cam.transform);

		BackgroundManager bg = pm.backgroundManager = B.Add<BackgroundManager>(p + "Backgrounds", t);
		bg.playerManager = pm;
		bg.animatorBackground = B.Anim(p + "Background", bg.transform);
		bg.backgrounds = new SpriteRenderer[SaveManager.MaxLevel];
		for (int i = 0; i < bg.backgrounds.Length; i++) bg.backgrounds[i] = B.Spr(p + "Background " + (i + 1), bg.transform);

		Animator smith;
		BlacksmithCostumes rig = pm.blacksmithCostumes = B.Rig(p + "Blacksmith", t, out smith);

		MoveBox conveyor = pm.moveBox = B.Add<MoveBox>(p + "Conveyor", t);
		conveyor.playerManager = pm;
		for (int i = 0; i < 6; i++)
		{
			Box box = B.Add<Box>(p + "Box " + (i + 1), conveyor.transform);
			box.transform.position = new Vector3(1.5f * i, 0f, 0f);
			box.spriteRendererBlue = B.Spr(p + "Box blue", box.transform);
			box.spriteRendererRed = B.Spr(p + "Box red", box.transform);
			box.spriteRendererShoe = B.Spr(p + "Box horseshoe", box.transform);
			box.spriteRendererLast = B.Spr(p + "Box last score", box.transform);
			box.spriteRendererBest = B.Spr(p + "Box best score", box.transform);
			conveyor.lista.Add(box);
		}
		B.Add<ConveyorPrinter>(p + "Boxes", t).playerManager = pm;

		BumManager bum = pm.bumManager = B.Add<BumManager>(p + "Bum", t);
		bum.playerManager = pm;
		bum.greyscaleRenderer = new[] { B.Spr(p + "Bum", bum.transform) };
		bum.onRenderer = new[] { B.Spr(p + "Bum burnt", bum.transform) };
		bum.offRenderer = new[] { B.Spr(p + "Bum whole", bum.transform) };
		bum.shaderGreyscale = new Shader { name = "Sprites/Greyscale" };

		GameObject hud = B.Go(p + "HUD", t);
		BlacksmithManager bm = pm.blacksmithManager = B.Add<BlacksmithManager>(p + "Anvil", t);
		HammerManager hm = bm.hammerManager = B.Add<HammerManager>(p + "Tools", t);
		CountdownManager cd = pm.countdownManager = bm.countdownManager = B.Add<CountdownManager>(p + "Countdown manager", t);
		InGameGUI ig = pm.InGameGUI = B.Add<InGameGUI>(p + "In-game GUI", hud.transform);

		bm.playerManager = pm;
		bm.tutorialManager = tutorial;
		bm.gameOverManager = gameOver;
		bm.guiManager = gui;
		bm.animatorBlacksmith = smith;
		bm.animatorSweat = B.Anim(p + "Sweat", rig.transform);
		bm.backgroundManager = bg;
		bm.moveBox = conveyor;
		bm.audioManager = audio;
		bm.imageKowadloBiale = B.Img(p + "Anvil white", bm.transform);
		bm.imageKowadloCzerwone = B.Img(p + "Anvil red", bm.transform);
		bm.counterStrokes = B.Txt(p + "Score", hud.transform);

		hm.playerManager = pm;
		hm.blacksmithManager = bm;
		hm.backgroundManager = bg;
		hm.guiManager = gui;
		hm.audioManager = audio;
		hm.boxScript = B.Add<BoxScript>(p + "Effects", hm.transform);
		hm.boxScript.animator = new Animator[3];
		for (int i = 0; i < 3; i++) hm.boxScript.animator[i] = B.Anim(p + "Hit effect", hm.boxScript.transform);
		hm.animatorBum = B.Anim(p + "Explosion", hm.transform);
		hm.animatorTrunk = B.Anim(p + "Trunk", hm.transform);

		cd.playerManager = pm;
		cd.guiManager = gui;
		cd.panelCountdown = B.Group(p + "Countdown panel", hud.transform);
		cd.panelButtonsGame = B.Group(p + "Game buttons", hud.transform);
		cd.textHit = B.Txt(p + "Start word", cd.panelCountdown.transform);
		cd.textNumber = B.Txt(p + "Countdown", cd.panelCountdown.transform);
		cd.textRound = B.Txt(p + "Round", cd.panelCountdown.transform);
		cd.imageProgress = B.Img(p + "Countdown progress", cd.panelCountdown.transform);
		cd.imageCircle = B.Img(p + "Countdown circle", cd.panelCountdown.transform);
		cd.imageBackground = B.Img(p + "Countdown background", cd.panelCountdown.transform);
		cd.panelToolsPliers = new[] { B.Group(p + "Pliers key", cd.panelButtonsGame.transform), B.Group(p + "Pliers pad button", cd.panelButtonsGame.transform) };
		cd.panelToolsHammer = new[] { B.Group(p + "Hammer key", cd.panelButtonsGame.transform), B.Group(p + "Hammer pad button", cd.panelButtonsGame.transform) };

		ig.playerManager = pm;
		ig.canvasScaler = hud.AddComponent<CanvasScaler>();
		ig.playerWinsCounter = WinsCounter(p, hud.transform);
		ig.localPlayerAvatar = LocalAvatar(p, hud.transform);
		ig.animatorPanelPopupFlagLevel = B.Anim(p + "Flag level", hud.transform);
		ig.text_PopupFlagLevel = B.Txt(p + "Flag level", ig.animatorPanelPopupFlagLevel.transform);
		ig.animatorPanelPopupFlagHit = B.Anim(p + "Flag hit", hud.transform);
		ig.animatorPanelPopupFlagBest = B.Anim(p + "Flag best", hud.transform);
		ig.animatorPanelEndOfTime = B.Anim(p + "End of time", hud.transform);
		ig.animatorPanelBadTool = B.Anim(p + "Bad tool", hud.transform);
		ig.animatorPanelDefeated = B.Anim(p + "Defeated", hud.transform);
		ig.animatorPanelLeft = B.Anim(p + "Player left", hud.transform);
		ig.animatorGameInfo = B.Anim(p + "Game info", hud.transform);
		ig.scoringParent = B.Go(p + "Scoring", hud.transform);
		ig.text_AmountHorseshoesGameplay = B.Txt(p + "Horseshoes", ig.scoringParent.transform);
		if (id == 0)
		{
			ig.pauseButtonPanel = B.Go(p + "Pause panel", hud.transform);
			ig.pauseButton = B.Btn("Pause", ig.pauseButtonPanel.transform, () => ig.PressButtonPauseInGame(true));
		}
		ig.greyscaleImage = new[] { bm.imageKowadloBiale, bm.imageKowadloCzerwone, ig.localPlayerAvatar.avatarImage };
		ig.greyscaleText = new[] { bm.counterStrokes, ig.text_AmountHorseshoesGameplay };
		ig.greyscaleRenderer = new SpriteRenderer[0];
		return pm;
	}

	public static PlayerWinsCounter WinsCounter(string p, Transform parent)
	{
		PlayerWinsCounter w = B.Add<PlayerWinsCounter>(p + "Wins", parent);
		w.cupSwitchers = new SwitchCup[3];
		for (int i = 0; i < 3; i++)
		{
			SwitchCup cup = w.cupSwitchers[i] = B.Add<SwitchCup>(p + "Cup " + (i + 1), w.transform);
			cup.cupImage = B.Go(p + "Cup " + (i + 1), cup.transform);
			cup.cupAnimator = cup.cupImage.AddComponent<Animator>();
		}
		return w;
	}

	public static LocalPlayerAvatar LocalAvatar(string p, Transform parent)
	{
		LocalPlayerAvatar a = B.Add<LocalPlayerAvatar>(p + "Avatar", parent);
		a.avatarImage = B.Img(p + "Avatar picture", a.transform);
		a.playerNameText = B.Txt(p + "Name", a.transform);
		a.avatarBorderImage = B.Img(p + "Avatar border", a.transform);
		a.nameColors = new[] { new Color(0.9f, 0.3f, 0.2f), new Color(0.2f, 0.5f, 0.9f), new Color(0.3f, 0.8f, 0.3f), new Color(0.9f, 0.8f, 0.2f) };
		return a;
	}
}
