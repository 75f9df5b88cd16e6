// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine): the data handed to event handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public GameObject selectedObject { get { return m_EventSystem.currentSelectedGameObject; } set { m_EventSystem.SetSelectedGameObject(value, this); } }
	}
}
