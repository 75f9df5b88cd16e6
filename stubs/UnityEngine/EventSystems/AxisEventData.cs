// Stand-in for UnityEngine.EventSystems.AxisEventData (Unity engine): a navigation move event.
namespace UnityEngine.EventSystems
{
	public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3 }

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public MoveDirection moveDir { get; set; }
	}
}
