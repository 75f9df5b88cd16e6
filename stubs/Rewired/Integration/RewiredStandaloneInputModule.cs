// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired): the UI input module; holds its player mice and, each
// frame, sends the current selection the move of player 0's UI axes (once as they turn to a direction) and the press of its submit.
using System.Collections.Generic;
using Rewired.Components;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : MonoBehaviour
	{
		[SerializeField] List<PlayerMouse> m_PlayerMice = new List<PlayerMouse>();
		[SerializeField] string m_HorizontalAxis = "UIHorizontal", m_VerticalAxis = "UIVertical", m_SubmitButton = "UISubmit";
		MoveDirection? m_LastMove;
		public IList<PlayerMouse> PlayerMice { get { return m_PlayerMice; } }

		void Update()
		{
			Player player = ReInput.players.GetPlayer(0);
			Vector2 v = new Vector2(player.GetAxis(m_HorizontalAxis), player.GetAxis(m_VerticalAxis));
			MoveDirection? move = v.sqrMagnitude < 0.36f ? (MoveDirection?)null
				: Mathf.Abs(v.x) > Mathf.Abs(v.y) ? (v.x > 0f ? MoveDirection.Right : MoveDirection.Left) : v.y > 0f ? MoveDirection.Up : MoveDirection.Down;
			EventSystem system = EventSystem.current;
			if (move != null && move != m_LastMove && system != null)
				ExecuteEvents.Execute(system.currentSelectedGameObject, new AxisEventData(system) { moveDir = move.Value }, ExecuteEvents.moveHandler);
			m_LastMove = move;
			if (player.GetButtonDown(m_SubmitButton) && system != null)
				ExecuteEvents.Execute(system.currentSelectedGameObject, new BaseEventData(system), ExecuteEvents.submitHandler);
		}
	}
}
