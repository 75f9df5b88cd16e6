// Stand-in for UnityEngine.UI.Scrollbar (Unity engine): a 0..1 value with a handle size, stepped by navigation moves along its direction.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, TopToBottom = 3 }
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] Direction m_Direction;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
		public float value
		{
			get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
			set { Set(value, true); }
		}
		float StepSize => m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f;
		void Set(float input, bool sendCallback)
		{
			float old = value;
			m_Value = Mathf.Clamp01(input);
			if (old != value && sendCallback) m_OnValueChanged.Invoke(value);
		}
		bool Horizontal => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
		bool Reversed => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
		public override void OnMove(AxisEventData eventData)
		{
			MoveDirection d = eventData.moveDir;
			bool along = Horizontal ? d == MoveDirection.Left || d == MoveDirection.Right : d == MoveDirection.Up || d == MoveDirection.Down;
			// Along its own axis it always steps, whereas Unity steps only when no Selectable is
			// found on that side and otherwise moves the selection.
			if (!IsActive() || !IsInteractable() || !along) { base.OnMove(eventData); return; }
			bool up = d == MoveDirection.Right || d == MoveDirection.Up;
			Set(value + (up != Reversed ? StepSize : -StepSize), true);
		}
	}
}
