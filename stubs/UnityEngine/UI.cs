// Stand-in of Unity's engine (UnityEngine.UI, UnityEngine.Events): texts that print their changes, images, buttons and navigation.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; } = new Material();
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		Coroutine fading;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (fading != null) StopCoroutine(fading);
			if (isActiveAndEnabled && duration > 0) fading = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration));
			else canvasRenderer.SetAlpha(alpha);
		}
		IEnumerator Fade(float from, float to, float duration)
		{
			for (float t = 0; t < duration; t += Time.deltaTime)
			{
				canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
				yield return null;
			}
			canvasRenderer.SetAlpha(to);
		}
	}

	public class Text : Graphic
	{
		string shown = "";
		public Font font { get; set; } = new Font();
		public int fontSize { get; set; } = 14;
		public virtual string text
		{
			get { return shown; }
			set
			{
				value = value ?? "";
				if (value == shown) return;
				shown = value;
				PlayerLoop.Print(name, value);
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		float fill = 1f;
	}

	public struct Navigation
	{
		public enum Mode { None = 0, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		protected enum SelectionState { Normal, Selected }
		bool canInteract = true;
		public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
		public bool interactable
		{
			get { return canInteract; }
			set
			{
				canInteract = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}
		public virtual bool IsInteractable()
		{
			return canInteract;
		}
		protected virtual void DoStateTransition(SelectionState state, bool instant) { }
		public virtual void OnSelect(BaseEventData eventData) { DoStateTransition(SelectionState.Selected, false); }
		public virtual void OnDeselect(BaseEventData eventData) { DoStateTransition(SelectionState.Normal, false); }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public Events.UnityEvent onClick { get; set; } = new Events.UnityEvent();
		void Press()
		{
			if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Press();
		}
		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
