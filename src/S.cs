// Settings and session state shared by every part of the game: saved values, times, per-player counters and tuning.
public static class S
{
	public static GameMode GameMode = GameMode.Single;
	public static bool immortality;
	public static bool UnlockedNewCharacter;
	public static int[] newCharacterUnlock = new int[13];

	// The tutorial shows in a single game while TutorialCount (3 on a new save) is above 0.
	public static bool SkipTutorial
	{
		get { return GameMode != GameMode.Single || SaveManager.GetIntValue(IntKeys.TutorialCount, 3) <= 0; }
	}

	// Saved values
	public static int amountHorseshoeGame;
	public static int lastSelectedCharacter;
	public static int bestCounterStrokesGameplay;
	public static float volumeMusic = 1f;
	public static float volumeSound = 1f;
	public static bool firstRunNewVersion = true;
	public static long bestTimeGameplay;

	// Times
	public static System.DateTime launchDateGame;
	public static System.DateTime timeGameplay;
	public static System.DateTime timeEndGameplay;
	public static System.DateTime timePause;
	public static double minusTimePause;

	// Per player (0..3)
	static int[] selectedCharacter = new int[4];
	static int[] counterStrokesGameplay = new int[4];
	static int[] lastCounterStrokesGameplay = new int[4];
	static int[] amountHorseshoeGameplay = new int[4];
	static bool[] hitAndHity = new bool[4];
	static int[] counterHitAndHit = new int[4];

	public static int GetSelectedCharacter(int id) { return selectedCharacter[id]; }
	public static void SetSelectedCharacter(int id, int value) { selectedCharacter[id] = value; }
	public static int GetCounterStrokesGameplay(int id) { return counterStrokesGameplay[id]; }
	public static void SetCounterStrokesGameplay(int id, int value) { counterStrokesGameplay[id] = value; }
	public static int GetLastCounterStrokesGameplay(int id) { return lastCounterStrokesGameplay[id]; }
	public static void SetLastCounterStrokesGameplay(int id, int value) { lastCounterStrokesGameplay[id] = value; }
	public static int GetAmountHorseshoeGameplay(int id) { return amountHorseshoeGameplay[id]; }
	public static void SetAmountHorseshoeGameplay(int id, int value) { amountHorseshoeGameplay[id] = value; }
	public static bool GetHitAndHity(int id) { return hitAndHity[id]; }
	public static void SetHitAndHity(int id, bool value) { hitAndHity[id] = value; }
	public static int GetCounterHitAndHit(int id) { return counterHitAndHit[id]; }
	public static void SetCounterHitAndHit(int id, int value) { counterHitAndHit[id] = value; }

	// Tuning, one entry per level: seconds of a full anvil, % added per hit, hits to reach the level
	public static float[] timepressure = { 10f, 9.6f, 9.2f, 8.8f, 8.4f, 8f, 7.6f, 7.2f, 6.8f, 6.4f, 6f, 5.6f, 5.2f };
	public static float[] increasedScaleOfAnvilArray = { 8f, 8f, 8f, 8f, 8f, 8f, 8f, 8f, 8f, 8f, 8f, 8f, 8f };
	public static int[] unlockNextLevel = { 0, 10, 25, 45, 70, 100, 135, 175, 220, 270, 325, 385, 450 };
	public static float startingPositionAnvil = 50f;
	public static float limitTimepressure = 90f;
	public static int counterClicksSweat = 20;
	public static int counterHideTools = 10;
	public static float timeHideFlag = 1.5f;
	public static float waitTimeBadTool = 0.3f;
	public static float fadeTimeInGrayscale = 0.5f;
	public static float timeBadTool = 0.8f;
	public static float[] timeAddingNumbers = { 0.5f, 1f, 1.5f, 2f, 2.5f };
	public static int plusHitAndHit = 1;

	public static string[] characterNames = { "Blacksmith", "Ghost Smith", "John Smith", "Robot Smith", "Barbarian Smith",
		"Doctor Smith", "Ogre Smith", "Old School Smith", "Pirate Smith", "Sailor Smith", "Sumo Smith", "Football Smith", "Gaben Smith" };
	public static string xmlVersion = "1.0";
	public static string onOffShowDebugText = "off";
}
