// Stand-in of Unity's engine (UnityEngine): the player loop, messages, coroutines, time, logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static TextWriter Output = Console.Out;
		internal static void Print(string who, object text) { Output.WriteLine("[" + who + "] " + text); }

		public static void Step()
		{
			World.stepping = true;
			SceneManagement.SceneManager.LoadPending();
			Input.NextFrame();
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour b in World.Behaviours())
					if (!b.started && b.awoken && b.isActiveAndEnabled)
					{
						b.started = again = true;
						if (World.Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
					}
			}
			List<MonoBehaviour> all = World.Behaviours();
			World.Message(all, "Update");
			World.Resume(false);
			World.Message(all, "LateUpdate");
			World.Resume(true);
			foreach (Component c in World.objects.SelectMany(g => g.comps).Where(c => c is Animator || c is Animation).ToList())
				if (c is Animator a) a.Tick(); else ((Animation)c).Tick();
			if (Application.quitting && !Application.quitSent)
			{
				Application.quitSent = true;
				foreach (MonoBehaviour b in World.Behaviours()) if (b.gameObject.activeInHierarchy) World.Call(b, "OnApplicationQuit");
			}
			World.stepping = false;
			Time.now += 1.0 / 60;
			Time.frameCount++;
		}

		public static void Run()
		{
			Input.StartReader();
			Stopwatch clock = Stopwatch.StartNew();
			for (long n = 1; !Application.quitSent; n++)
			{
				Step();
				long wait = n * 1000 / 60 - clock.ElapsedMilliseconds;
				if (wait > 0) Thread.Sleep((int)wait);
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in World.objects.Where(g => g.transform.parent == null).ToList()) World.Kill(g);
			World.objects.Clear();
			World.routines.Clear();
			SceneManagement.SceneManager.pending = null;
			Application.quitting = Application.quitSent = false;
			Input.Clear();
			Cursor.visible = true;
			Time.now = 0;
			Time.frameCount = 0;
		}
	}

	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static bool building, stepping;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type x = t; x != null && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(k => k.Name == name && k.GetParameters().Length <= 1).OrderBy(k => k.GetParameters().Length).FirstOrDefault();
			return methods[(t, name)] = m;
		}

		internal static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[1]); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static List<MonoBehaviour> Behaviours() { return objects.ToList().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList(); }
		internal static List<T> Live<T>() where T : Component { return objects.ToList().SelectMany(g => g.comps.OfType<T>()).ToList(); }

		internal static void Message(List<MonoBehaviour> all, string name)
		{
			foreach (MonoBehaviour b in all) if (b.started && !b.dead && b.isActiveAndEnabled) Call(b, name);
		}

		internal static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform k in g.transform.kids.ToList()) foreach (GameObject x in Tree(k.gameObject)) yield return x;
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Sync(Component c)
		{
			if (!(c is MonoBehaviour b) || building || b.dead) return;
			if (!b.gameObject.activeInHierarchy)
			{
				b.StopAllCoroutines();
				if (b.notified) { b.notified = false; Call(b, "OnDisable"); }
				return;
			}
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			bool want = b.isActiveAndEnabled && !b.dead;
			if (want && !b.notified) { b.notified = true; Call(b, "OnEnable"); }
			else if (!want && b.notified) { b.notified = false; Call(b, "OnDisable"); }
		}

		internal static void SyncTree(GameObject g)
		{
			foreach (Component c in Tree(g).SelectMany(x => x.comps).ToList()) Sync(c);
		}

		internal static void Build(Action build)
		{
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject g in objects.ToList()) foreach (Component c in g.comps.ToList()) Sync(c);
		}

		internal static Object Find(Type t)
		{
			foreach (GameObject g in objects)
				if (g.activeInHierarchy) foreach (Component c in g.comps) if (t.IsInstanceOfType(c)) return c;
			return null;
		}

		internal static void Kill(GameObject g)
		{
			if (g == null) return;
			List<GameObject> all = Tree(g).ToList();
			List<Component> comps = all.SelectMany(x => x.comps).ToList();
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>()) if (b.notified) { b.notified = false; Call(b, "OnDisable"); }
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>()) if (b.awoken) Call(b, "OnDestroy");
			foreach (Component c in comps) { c.dead = true; if (c is MonoBehaviour b) b.StopAllCoroutines(); }
			foreach (GameObject x in all) { x.dead = true; objects.Remove(x); }
			if (g.transform.up != null) g.transform.up.kids.Remove(g.transform);
		}

		internal static T Clone<T>(T original) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool was = building;
			building = true;
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
			{
				if (p.Key is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
				for (Type t = p.Key.GetType(); p.Key is Component && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.Name.StartsWith("<")) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						{
							object v = f.GetValue(p.Key);
							f.SetValue(p.Value, v is Object u && map.ContainsKey(u) ? map[u] : v);
						}
			}
			building = was;
			SyncTree(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { self = src.self, tag = src.tag };
			map[src] = g;
			foreach (Component c in src.comps)
			{
				Component n = c is Transform ? g.transform : g.AddComponent(c.GetType());
				map[c] = n;
			}
			foreach (Transform k in src.transform.kids) CloneTree(k.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator e, string method)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, root = e, method = method };
			c.stack.Push(e);
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in routines.ToList()) if (c.owner == (object)owner && which(c)) c.done = true;
			routines.RemoveAll(c => c.done);
		}

		static void Advance(Coroutine c)
		{
			while (!c.done && c.stack.Count > 0)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); break; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				if (e.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.wait = e.Current;
				c.frame = stepping ? Time.frameCount : Time.frameCount - 1;
				if (c.wait is WaitForSeconds w) c.at = Time.now + w.seconds;
				return;
			}
			c.done = true;
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToList())
			{
				if (c.done || c.owner.dead) { c.done = true; continue; }
				object w = c.wait;
				bool ready = w is WaitForEndOfFrame ? endOfFrame : !endOfFrame && (
					w is Coroutine o ? o.done :
					w is AsyncOperation a ? a.isDone :
					Time.frameCount > c.frame && (!(w is WaitForSeconds) || Time.now >= c.at - 1e-6));
				if (ready) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal double at;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class WaitUntil : IEnumerator
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public object Current { get { return null; } }
		public bool MoveNext() { return !predicate(); }
		public void Reset() { }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return 1f / 60f; } }
		public static float unscaledTime { get { return (float)now; } }
		public static float realtimeSinceStartup { get { return (float)now; } }
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		internal static bool quitting, quitSent;
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { quitting = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { PlayerLoop.Print("log", message); }
		public static void LogWarning(object message) { PlayerLoop.Print("log", message); }
		public static void LogError(object message) { PlayerLoop.Print("log", message); }
		public static void LogException(Exception exception) { PlayerLoop.Print("log", exception); }
	}
}
