// Stand-in for Rewired.Components.PlayerMouse (Rewired): a player-driven pointer; keeps its screen position and reports changes.
using System;
using UnityEngine;

namespace Rewired.Components
{
	public class PlayerMouse : MonoBehaviour
	{
		Vector2 m_ScreenPosition;
		public event Action<Vector2> ScreenPositionChangedEvent;
		public Vector2 screenPosition
		{
			get { return m_ScreenPosition; }
			set
			{
				if (m_ScreenPosition == value) return;
				m_ScreenPosition = value;
				if (ScreenPositionChangedEvent != null) ScreenPositionChangedEvent(value);
			}
		}
	}
}
