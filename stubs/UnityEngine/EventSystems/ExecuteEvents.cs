// Stand-in for UnityEngine.EventSystems.ExecuteEvents (Unity engine): calls a handler interface on the active components of an object.
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
		public static EventFunction<ISelectHandler> selectHandler => (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler => (h, d) => h.OnDeselect(d);
		public static EventFunction<IMoveHandler> moveHandler => (h, d) => h.OnMove((AxisEventData)d);
		public static EventFunction<ISubmitHandler> submitHandler => (h, d) => h.OnSubmit(d);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			List<T> handlers = new List<T>();
			foreach (T h in target.GetComponents<T>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled) handlers.Add(h);
			// A handler that throws stops this loop and the exception reaches the caller, while
			// Unity logs it and goes on.
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}
	}
}
