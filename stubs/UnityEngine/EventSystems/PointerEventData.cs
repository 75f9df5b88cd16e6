// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine): a pointer event (position, button, targets).
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		/// <summary>
		/// Only Left is defined here. Unity also has Right and Middle.
		/// </summary>
		public enum InputButton { Left = 0 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public InputButton button { get; set; }
	}
}
