// Stand-in of Unity's engine (UnityEngine.UI, UnityEngine.Events): texts that print their changes, images, buttons and navigation.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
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

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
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

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		float fill = 1f;
	}

	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }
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
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.gameObject.comps.OfType<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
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
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		void Press()
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) Press();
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
