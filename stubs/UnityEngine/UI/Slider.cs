// Stand-in for UnityEngine.UI.Slider (Unity engine): a value between min and max, stepped by navigation moves along its direction.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, TopToBottom = 3 }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] Direction m_Direction;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		float StepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
		protected virtual void Set(float input, bool sendCallback)
		{
			// Clamps between the smaller and the larger bound, so a min above max still gives a
			// value in range. Unity clamps against minValue and maxValue as set.
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
		bool Horizontal => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
		bool Reversed => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
		public override void OnMove(AxisEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
			MoveDirection d = eventData.moveDir;
			bool along = Horizontal ? d == MoveDirection.Left || d == MoveDirection.Right : d == MoveDirection.Up || d == MoveDirection.Down;
			// Here only an Explicit neighbour takes the move. In Unity, a neighbour found in any
			// mode but Automatic does.
			if (!along || (navigation.mode == Navigation.Mode.Explicit && (Horizontal ? (d == MoveDirection.Left ? FindSelectableOnLeft() : FindSelectableOnRight()) : (d == MoveDirection.Up ? FindSelectableOnUp() : FindSelectableOnDown())) != null))
			{ base.OnMove(eventData); return; }
			bool up = d == MoveDirection.Right || d == MoveDirection.Up;
			Set(value + (up != Reversed ? StepSize : -StepSize), true);
		}
	}
}
