// Stand-in of Unity's engine (UnityEngine): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		static bool Gone(Object o) { return ReferenceEquals(o, null) || o.dead; }
		public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && dead; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (g != null && g.transform.parent == null) g.keep = true;
		}
		public static Object FindObjectOfType(Type t) { return World.Find(t); }
		public static T FindObjectOfType<T>() where T : Object { return (T)World.Find(typeof(T)); }
		public static T Instantiate<T>(T original) where T : Object { return World.Clone(original); }
		public static void Destroy(Object o) { o.dead = true; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep;
		public Transform transform { get; internal set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			World.objects.Add(this);
			Attach(new Transform());
		}
		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (c is Transform t) transform = t;
		}
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return !dead && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public string tag { get; set; } = "Untagged";
		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			World.SyncTree(this);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!comps.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			World.Sync(c);
			return c;
		}
		public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
		public void SendMessage(string methodName)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>().ToList())
				if (World.Method(b.GetType(), methodName) != null) { found = true; World.Call(b, methodName); }
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return World.Tree(go).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray(); }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { if (on == value) return; on = value; World.Sync(this); } }
		public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, notified, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return World.Run(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator e = World.Method(GetType(), methodName) == null ? null : World.Call(this, methodName) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return World.Run(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { World.Stop(this, c => c.root == routine); }
		public void StopCoroutine(string methodName) { World.Stop(this, c => c.method == methodName); }
		public void StopCoroutine(Coroutine routine) { World.Stop(this, c => c == routine); }
		public void StopAllCoroutines() { World.Stop(this, c => true); }
	}

	public class Transform : Component
	{
		internal Transform up;
		internal readonly List<Transform> kids = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Vector3 position
		{
			get { return up == null ? localPosition : up.position + localPosition; }
			set { localPosition = up == null ? value : value - up.position; }
		}
		public Transform parent { get { return up; } set { SetParent(value); } }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			if (up != null) up.kids.Remove(this);
			up = p;
			if (p != null) p.kids.Add(this);
			if (worldPositionStays) position = pos;
			World.SyncTree(go);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public class ExecuteInEditMode : Attribute { }
	public class HideInInspector : Attribute { }
}
