// The host's part, building what Unity's scene files would: the program, its two scenes and the player loop.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	static bool hooked;

	// Registers both scenes (tests call this, then LoadScene("splash_scene") and PlayerLoop.Step()).
	public static void Register()
	{
		SceneManager.Register("splash_scene", SplashSceneBuilder.Build);
		SceneManager.Register("game_scene", GameSceneBuilder.Build);
		if (hooked) return;
		hooked = true;
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "game_scene") Platform.Initialize(); };
	}
}

public static class Program
{
	// The command line (e.g. +connect_lobby <id>) reaches the game through Environment.GetCommandLineArgs.
	public static void Main(string[] args)
	{
		Scenes.Register();
		SceneManager.LoadScene("splash_scene");
		PlayerLoop.Run();
	}
}
