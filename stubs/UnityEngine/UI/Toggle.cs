// Stand-in for UnityEngine.UI.Toggle (Unity engine): an on/off switch flipped by a click or a submit; shows its graphic when on.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		void Set(bool value, bool send)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
			if (send) onValueChanged.Invoke(m_IsOn);
		}
		void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
	}
}
