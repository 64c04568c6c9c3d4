// The host's part, building what Unity's scene files would: shorthands for objects, texts, images, buttons, navigation and rigs.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class B
{
	public static Camera Camera(string name, Transform parent = null) { return Go(name, parent).AddComponent<Camera>(); }

	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		if (!active) g.SetActive(false);
		return g;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component { return Go(name, parent, active).AddComponent<T>(); }
	public static Text Txt(string name, Transform parent, bool active = true) { return Add<Text>(name, parent, active); }
	public static Image Img(string name, Transform parent) { Image i = Add<Image>(name, parent); i.sprite = new Sprite { name = name }; return i; }
	public static SpriteRenderer Spr(string name, Transform parent) { SpriteRenderer s = Add<SpriteRenderer>(name, parent); s.sprite = new Sprite { name = name }; return s; }
	public static CanvasGroup Group(string name, Transform parent) { return Add<CanvasGroup>(name, parent); }
	public static Texture2D Tex(string name) { return new Texture2D(64, 64) { name = name }; }
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	// An animator and the events its clips carry: (trigger or state, seconds, method of a component beside it).
	public static Animator Anim(GameObject g, params (string name, float seconds, string function)[] events)
	{
		Animator a = g.AddComponent<Animator>();
		foreach (var e in events) a.AddEvent(e.name, e.seconds, e.function);
		return a;
	}

	public static Animator Anim(string name, Transform parent, params (string, float, string)[] events) { return Anim(Go(name, parent), events); }

	public static MyButton Btn(string name, Transform parent, UnityAction click, bool active = true)
	{
		MyButton b = Add<MyButton>(name, parent, active);
		b.onClick.AddListener(click);
		return b;
	}

	public static void Link(Selectable s, Selectable up = null, Selectable down = null, Selectable left = null, Selectable right = null)
	{
		Navigation n = s.navigation;
		n.mode = Navigation.Mode.Explicit;
		if (up != null) n.selectOnUp = up;
		if (down != null) n.selectOnDown = down;
		if (left != null) n.selectOnLeft = left;
		if (right != null) n.selectOnRight = right;
		s.navigation = n;
	}

	public static void Column(params Selectable[] s) { for (int i = 0; i < s.Length; i++) Link(s[i], up: i > 0 ? s[i - 1] : null, down: i + 1 < s.Length ? s[i + 1] : null); }
	public static void Row(params Selectable[] s) { for (int i = 0; i < s.Length; i++) Link(s[i], left: i > 0 ? s[i - 1] : null, right: i + 1 < s.Length ? s[i + 1] : null); }

	// A blacksmith: an animator and one sprite renderer per costume part, dressed by BlacksmithCostumes.
	public static BlacksmithCostumes Rig(string name, Transform parent, out Animator animator, bool active = true)
	{
		GameObject g = Go(name, parent, active);
		animator = g.AddComponent<Animator>();
		BlacksmithCostumes c = g.AddComponent<BlacksmithCostumes>();
		c.groupSprite = new GroupSprite { name = name };
		foreach (var f in typeof(GroupSprite).GetFields())
			if (f.FieldType == typeof(SpriteRenderer)) f.SetValue(c.groupSprite, Spr(name + " " + f.Name, g.transform));
		return c;
	}
}
