/*
 * Gives static access to the store platform. Current reuses a SteamPlatform already in the scene,
 * or else creates a persistent GameObject with one. Initialize runs only once: it sets a 60 fps
 * target and initializes the platform with null. The class also holds shared scene and pause
 * flags.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
	public static IPlatform _platform;

	public static bool IsExist()
	{
		return !(_platform == null);
	}

	public static string nextLevel;
	public static bool firstRun = true;
	public static bool isPaused = false;
	public static string previousScene = string.Empty;

	public static bool mouseIsHidden = false;

	static bool _platformInitialized = false;
	
	public static IPlatform Current
	{
		get
		{
			if (_platform == null)
			{
				// An existing SteamPlatform is reused so that a second one isn't created.
				_platform = FindObjectOfType<SteamPlatform>(); 
				if (_platform == null)
				{
					_platform = CreatePlatform();
				}
			}

			return _platform; 
		}
	}

	private static IPlatform CreatePlatform()
	{
		GameObject platformGO = new GameObject();
		platformGO.name = "Platform";
		// Keeps the platform object alive across scene loads.
		DontDestroyOnLoad(platformGO);
		IPlatform platform = platformGO.AddComponent<SteamPlatform>();

		return platform;
	}

	public static void Initialize()
	{
		if (!_platformInitialized)
		{
			Application.targetFrameRate = 60;

			// The flag is set before the call, so a nested call to Initialize doesn't run it
			// again.
			_platformInitialized = true;
			Current.Initialize(null);
		}
	}

	public static bool MultiTouchEnabled
	{
		get
		{
			return false;
		}
	}
}
