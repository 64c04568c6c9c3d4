// Starts Steam the first time Initialized is read, runs its callbacks every frame and lives across scene loads.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	private static SteamManager instance;
	private bool initialized;

	public static bool Initialized
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SteamManager)) as SteamManager;
				if (instance == null)
				{
					instance = new GameObject("SteamManager").AddComponent<SteamManager>();
				}
			}
			return instance.initialized;
		}
	}

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		initialized = SteamAPI.Init();
		if (!initialized)
		{
			Debug.LogError("SteamAPI.Init() failed");
		}
	}

	private void Update()
	{
		if (initialized)
		{
			SteamAPI.RunCallbacks();
		}
	}

	private void OnApplicationQuit()
	{
		if (initialized)
		{
			SteamAPI.Shutdown();
		}
	}
}
