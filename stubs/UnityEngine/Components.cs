// Stand-in of Unity's engine (UnityEngine): renderers, cameras, animators with their events, sound, canvas groups.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
		public string sortingLayerName { get; set; } = "Default";
		public Bounds bounds { get { return new Bounds(); } }
		public Sprite sprite { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return World.Live<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera"); } }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float orthographicSize { get; set; } = 5f;
		public int pixelWidth { get { return (int)(1920 * rect.width); } }
		public int pixelHeight { get { return (int)(1080 * rect.height); } }
	}

	// Plays no clips: a trigger or a state prints a line and, after the host's event times, sends the events' messages; the clip it leaves sends no more.
	public class Animator : Behaviour
	{
		readonly List<(string name, float seconds, string function)> events = new List<(string, float, string)>();
		readonly List<(double due, string function)> pending = new List<(double, string)>();

		public void AddEvent(string triggerOrState, float seconds, string function) { events.Add((triggerOrState, seconds, function)); }
		public void SetTrigger(string name) { Begin("trigger", name); }
		public void ResetTrigger(string name) { }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Begin("play", stateName); }
		public void Stop() { pending.Clear(); }

		void Begin(string what, string name)
		{
			if (!isActiveAndEnabled) return;
			PlayerLoop.Print(this.name, what + " " + name);
			pending.Clear();
			foreach (var e in events) if (e.name == name) pending.Add((Time.now + e.seconds, e.function));
		}

		internal void Tick()
		{
			if (!isActiveAndEnabled) { pending.Clear(); return; }
			foreach (var p in pending.Where(p => Time.now >= p.due - 1e-6).ToList())
			{
				pending.Remove(p);
				if (isActiveAndEnabled) gameObject.SendMessage(p.function);
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		internal bool playing;
		internal double start;
		internal float held, fired, length;
		public float time
		{
			get { return playing ? (float)(Time.now - start) : held; }
			set { held = value; start = Time.now - value; fired = value - 1e-6f; }
		}
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } }
	}

	// Legacy animation: the clip's time runs in game time; the host's events fire as the time passes them.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		readonly List<(float seconds, string function)> events = new List<(float, string)>();
		public AnimationClip clip { get; set; }
		public bool isPlaying { get { return states.Values.Any(s => s.playing); } }

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { length = clip != null && clip.name == name ? clip.length : 0f };
				return s;
			}
		}

		public void AddEvent(float seconds, string function) { events.Add((seconds, function)); }
		public bool Play(string animation)
		{
			if (!isActiveAndEnabled) return false;
			Stop();
			AnimationState s = this[animation];
			s.time = 0;
			s.playing = true;
			s.fired = -1;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.held = 0; } }
		public void Sample() { }

		internal void Tick()
		{
			foreach (AnimationState s in states.Values.Where(s => s.playing).ToList())
			{
				float now = s.time;
				double begun = s.start;
				foreach (var e in events.Where(e => e.seconds > s.fired && e.seconds <= now + 1e-6f).OrderBy(e => e.seconds).ToList())
					if (isActiveAndEnabled && s.playing && s.start == begun) gameObject.SendMessage(e.function);
				if (s.start != begun) continue;
				s.fired = now;
				if (now >= s.length) { s.playing = false; s.held = 0; }
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public void Play() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public float GetAlpha() { return alpha; }
		public void SetAlpha(float alpha) { this.alpha = alpha; }
	}
}
