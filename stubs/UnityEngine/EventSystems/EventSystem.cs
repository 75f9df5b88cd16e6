// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): the current selection, sending select and deselect events.
// No graphic raycaster runs, so RaycastAll finds nothing.
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		GameObject m_Selected;
		bool m_Selecting;
		[SerializeField] GameObject m_FirstSelected;
		/// <summary>
		/// Setting current puts any EventSystem first, even one never enabled, while Unity logs an
		/// error for one not in its list and keeps current.
		/// </summary>
		public static EventSystem current { get { return s_Systems.Count > 0 ? s_Systems[0] : null; } set { s_Systems.Remove(value); s_Systems.Insert(0, value); } }
		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject => m_Selected;

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_Selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
			m_Selecting = true;
			if (selected != m_Selected)
			{
				ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
				m_Selected = selected;
				ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
			}
			m_Selecting = false;
		}
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

		protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
	}
}
