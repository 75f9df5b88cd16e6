/*
 * Input source contract for button state by fetch type, two-axis reads and mouse position control.
 */
using UnityEngine;

namespace Game.Input
{
	public interface IDummyMainPlayer
	{
		bool GetButton(FetchType _fetchType, int _action);
		Vector2 FetchAxisXY(int _x, int _y);
		void SetMousePosition(Vector2 _position, bool _bForce);
		bool IsMouseActive();
	}
}
