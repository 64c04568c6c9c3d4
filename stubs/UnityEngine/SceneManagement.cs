// Stand-in of Unity's engine (UnityEngine.SceneManagement): scenes are builders that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static (string name, AsyncOperation op)? pending;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void Register(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string sceneName)
		{
			foreach (GameObject g in World.objects.Where(g => g.transform.parent == null && !g.keep).ToList()) World.Kill(g);
			World.Build(scenes[sceneName]);
			sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			pending = (sceneName, op);
			return op;
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			var p = pending.Value;
			pending = null;
			LoadScene(p.name);
			p.op.isDone = true;
		}
	}
}
