/*
 * Defines the common shape of an input device: subclasses answer per-action queries such as
 * Gui_Submit or Game_Jump, and the base class builds three services on top of them. GetButton maps
 * an abstract InputAction onto one of those queries. Rumble and UpdateRumble share a countdown
 * field: Rumble sets the strength and duration, and UpdateRumble must then be fed elapsed time
 * each frame so the motor is switched off again through SetRumble. A static helper raycasts a
 * screen position against the current EventSystem. InputDeviceNoInput fills every query with a
 * neutral answer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Game.Input
{
	/// <summary>
	/// Subclasses implement every abstract query; the base class adds only action dispatch, timed
	/// rumble and the static UI hit test.
	/// </summary>
	public abstract class InputDevice
	{
		protected InputDevice()
		{
		}

		/// <summary>
		/// Holds the strength last chosen by Rumble; it ends up NONE when the last input was not a
		/// joystick or the requested type has no duration.
		/// </summary>
		private RumbleType m_eRumbleType = RumbleType.NONE;
		/// <summary>
		/// Each InputAction listed below is answered by exactly one query, and any other action
		/// returns false. GAME_Submit always asks Game_Interact with FetchType.TRIG, and the other
		/// cases take no fetch type.
		/// </summary>
		public bool GetButton(InputAction _action, FetchType fetchType = FetchType.TRIG)
		{
			switch(_action)
			{
			case InputAction.GUI_Submit:
				return Gui_Submit();
			case InputAction.GUI_Up:
				return Gui_Up();
			case InputAction.GUI_Down:
				return Gui_Down();
			case InputAction.GUI_Delete:
				return Gui_Delete();
			case InputAction.GAME_NextAction:
				return Game_SelectNextAction();
			case InputAction.GAME_PrevAction:
				return Game_SelectPrevAction();
			case InputAction.GAME_Cancel:
				return Game_Cancel();
			case InputAction.GAME_Focus:
				return Game_Focus();
			case InputAction.GAME_Submit:
				return Game_Interact(FetchType.TRIG);
			case InputAction.GAME_Confirm:
				return Game_Confirm();
			case InputAction.WORLDMAP_Confirm:
				return Worldmap_Confirm();
			case InputAction.WORLDMAP_Current:
				return Worldmap_JumpToCurrent();
			case InputAction.WORLDMAP_ZoomOut:
				return Worldmap_ZoomOut();
			}
			return false;
		}

		public void Rumble(RumbleType _rType)
		{
			m_eRumbleType = _rType;
			// Rumble only takes effect when the last input came from a joystick; for mouse or
			// keyboard input the type becomes NONE and falls into the default branch.
			if(!LastInputWasJoystick())
				m_eRumbleType = RumbleType.NONE;
			// LOW lasts 0.25 s and HIGH 0.5 s; NONE or any other value gives a zero timer, so
			// UpdateRumble has nothing to count down.
			switch(m_eRumbleType)
			{
			case RumbleType.LOW:
				m_fRumbleTime = 0.25f;
				break;
			case RumbleType.HIGH:
				m_fRumbleTime = 0.5f;
				break;
			default:
				m_fRumbleTime = 0.0f;
				m_eRumbleType = RumbleType.NONE;
				break;
			}
			// SetRumble is called even for NONE, so a new request for no rumble stops a running
			// one at once instead of waiting for the timer.
			SetRumble(m_eRumbleType);
		}

		/// <summary>
		/// Seconds of rumble left; 0 means nothing is pending and UpdateRumble does nothing.
		/// </summary>
		float m_fRumbleTime = 0f;

        /// <summary>
        /// Must be called regularly with the elapsed seconds. Example: after HIGH (0.5 s), steps of
        /// 0.2 leave 0.3, then 0.1, then -0.1, which is clamped to 0 and sends SetRumble(NONE) on
        /// the third call.
        /// </summary>
        public void UpdateRumble(float _fTime)
        {
			// A zero or negative time step leaves the timer unchanged, so a paused frame does not
			// shorten the rumble.
			if(m_fRumbleTime > 0f && _fTime > 0f)
			{
				m_fRumbleTime -= _fTime;
				if(m_fRumbleTime <= 0f)
				{
					m_fRumbleTime = 0f;
					SetRumble(RumbleType.NONE);
				}
			}
		}

		#region abstract
		public abstract void InternalUpdate();
		public abstract void OnInputModuleUpdate();
		public abstract bool IsAttached();
        public abstract bool IsJoystickAttached();
        public abstract bool AnyReleased();

        public abstract bool LastInputWasJoystick();
		public abstract bool LastInputWasMouse();
        public abstract bool IgnoreInput();
        

		protected abstract void SetRumble(RumbleType _type);
		
		public abstract Vector3 MousePosition();
        public abstract Vector3 CoreMousePosition();
        public abstract bool IsPointerOverUI();
		public abstract bool IsCorePointerOverUI();
        public abstract void SetCoreMousePos(Vector2 _pos);

		public abstract bool Gui_MouseLeft(FetchType _fType);
		public abstract bool Gui_Submit(bool _bAlsoLeftMouseButtonAllowed = false);
        public abstract bool Gui_SubmitHold();
        public abstract bool Gui_Cancel();
		public abstract bool Gui_Left();
		public abstract bool Gui_Right();
		public abstract bool Gui_Up();
		public abstract bool Gui_Down();
        public abstract float Gui_Wheel();
        public abstract bool Gui_Delete();
        public abstract bool Gui_Toggle();
        public abstract bool Gui_PageForward();
        public abstract bool Gui_PageBackward();
		public abstract bool Gui_Map();
		public abstract bool Gui_Unpause();

		public abstract float Game_Steer();
		public abstract float Game_CameraRot();
		public abstract Vector2 Game_CameraMovement();
		public abstract Vector2 Game_CursorMovement();
		public abstract bool Game_Jump(FetchType _fType);
		public abstract bool Game_Interact(FetchType _fType);
		public abstract bool Game_Confirm();
		public abstract bool Game_Boost(FetchType _fType);
		public abstract bool Game_Horn(FetchType _fType);
		public abstract bool Game_Pause();
		public abstract bool Game_Map();
		public abstract bool Game_SelectNextAction();
		public abstract bool Game_SelectPrevAction();
		public abstract bool Game_Cancel();
		public abstract bool Game_Focus();
		public abstract bool Game_ToggleColor(FetchType _fType);
		public abstract float Game_Zoom();

		public abstract bool Worldmap_Confirm();
		public abstract bool Worldmap_ZoomOut();
		public abstract bool Worldmap_Up();
		public abstract bool Worldmap_Down();
		public abstract bool Worldmap_Left();
		public abstract bool Worldmap_Right();
		public abstract bool Worldmap_Next();
		public abstract bool Worldmap_Prev();
		public abstract bool Worldmap_JumpToCurrent();
		public abstract bool Worldmap_Pause();
		public abstract Vector2 Worldmap_Move();

		#endregion 

        

        /// <summary>
        /// The buffer is shared by every call and cleared at the start of each call, so only hits
        /// from the current query are counted.
        /// </summary>
        private static List<RaycastResult> s_rayCastBuffer = new List<RaycastResult>();
        private static PointerEventData s_pointerEventDataTmp;
        public static bool IsInputPositionOverUIObject(Vector3 _inputPos)
        {
            s_rayCastBuffer.Clear();
            if (s_pointerEventDataTmp == null)
            {
                // The event data is created once, bound to whatever EventSystem.current is at the
                // first call, and reused afterwards; later calls only move its position.
                // EventSystem.current must be set, because RaycastAll is called on it directly.
                s_pointerEventDataTmp = new PointerEventData(EventSystem.current);
            }
            s_pointerEventDataTmp.position = _inputPos;
            EventSystem.current.RaycastAll(s_pointerEventDataTmp, s_rayCastBuffer);

            // Any hit from any raycaster registered with the event system counts, regardless of
            // what object was hit.
            return s_rayCastBuffer.Count > 0;
        }
	}

	public class InputDeviceNoInput : InputDevice
	{
		public override void InternalUpdate(){ }
		public override void OnInputModuleUpdate(){}
		public override bool IsAttached(){ return false; }
		public override bool IsJoystickAttached(){ return false; }
		public override bool AnyReleased(){ return false; }

		/// <summary>
		/// Because this returns false, Rumble on this device always resolves to NONE.
		/// </summary>
		public override bool LastInputWasJoystick() { return false; }
		public override bool LastInputWasMouse() { return false; }

		public override bool IgnoreInput(){ return false; }
		
		protected override void SetRumble(RumbleType _type){ }
		
		public override Vector3 MousePosition(){ return Vector3.zero; }
		public override  Vector3 CoreMousePosition(){ return Vector3.zero; }
		public override  bool IsPointerOverUI(){ return false; }
		public override bool IsCorePointerOverUI(){ return false; }
		public override  void SetCoreMousePos(Vector2 _pos){  }

		public override bool Gui_MouseLeft(FetchType _fType){ return false; }
		public override bool Gui_Submit( bool _bAlsoLeftMouseButtonAllowed = false ){ return false; }
		public override bool Gui_SubmitHold(){ return false; }
		public override bool Gui_Cancel(){ return false; }
		public override bool Gui_Left(){ return false; }
		public override bool Gui_Right(){ return false; }
		public override bool Gui_Up(){ return false; }
		public override bool Gui_Down(){ return false; }
        public override float Gui_Wheel(){ return 0f; }
        public override bool Gui_Delete(){ return false; }
        public override bool Gui_Toggle(){ return false; }
        public override bool Gui_PageForward(){ return false; }
		public override bool Gui_PageBackward(){ return false; }
		public override bool Gui_Map(){ return false; }
		public override bool Gui_Unpause(){ return false; }

		public override float Game_Steer(){ return 0f; }
		public override float Game_CameraRot(){ return 0f; }
		public override Vector2 Game_CameraMovement(){ return Vector2.zero; }
		public override Vector2 Game_CursorMovement(){ return Vector2.zero; }
		public override bool Game_Jump(FetchType _fType){ return false; }
		public override bool Game_Interact(FetchType _fType){ return false; }
		public override bool Game_Confirm(){ return false; }
		public override bool Game_Boost(FetchType _fType){ return false; }
		public override bool Game_Horn(FetchType _fType){ return false; }
		public override bool Game_Pause(){ return false; }
		public override bool Game_Map(){ return false; }
		public override bool Game_Cancel(){ return false; }
		public override bool Game_ToggleColor(FetchType _fType){ return false;}
		public override bool Game_Focus(){ return false; }
		public override float Game_Zoom(){ return 0f; }
		public override bool Game_SelectNextAction(){ return false; }
		public override bool Game_SelectPrevAction(){ return false; }

		public override bool Worldmap_Confirm(){ return false; }
		public override bool Worldmap_ZoomOut(){ return false; }
		public override bool Worldmap_Up(){ return false; }
		public override bool Worldmap_Down(){ return false; }
		public override bool Worldmap_Left(){ return false; }
		public override bool Worldmap_Right(){ return false; }
		public override bool Worldmap_Next(){ return false; }
		public override bool Worldmap_Prev(){ return false; }
		public override bool Worldmap_JumpToCurrent(){ return false; }
		public override bool Worldmap_Pause(){ return false; }
		public override Vector2 Worldmap_Move(){ return Vector2.zero; }
	}
}
