// Stand-in of Unity's engine (UnityEngine.EventSystems): the event system's selection and the handler calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		GameObject selected;
		bool selecting;
		public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }
		public GameObject currentSelectedGameObject { get { return selected; } }
		public bool IsPointerOverGameObject() { return false; }
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
			if (selected == this.selected) return;
			selecting = true;
			BaseEventData data = new BaseEventData(this);
			ExecuteEvents.Execute(this.selected, data, ExecuteEvents.deselectHandler);
			this.selected = selected;
			ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
			selecting = false;
		}
		void OnEnable() { systems.Add(this); }
		void OnDisable() { systems.Remove(this); }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static readonly EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick(d as PointerEventData);
		public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
		public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
		{
			if (target == null) return false;
			List<T> handlers = target.comps.Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>().ToList();
			foreach (T h in handlers)
			{
				try { functor(h, eventData); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
			return handlers.Count > 0;
		}
	}
}
