// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine): a pointer event (position, button, targets).
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public int pointerId { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
	}
}
