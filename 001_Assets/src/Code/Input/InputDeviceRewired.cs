/*
 * Adapts one Rewired player, with id 0 to 3, to the game's InputDevice interface. InternalUpdate
 * runs once per frame from InputHandler.Update and refreshes the attachment flags and the any-key
 * release edge. OnInputModuleUpdate tracks which controller type was used last. When input
 * switches into or out of a joystick, it opens a 0.25 s window in which FetchButton and FetchAxis
 * report nothing. Each Gui_, Game_ and Worldmap_ query maps to a Rewired action id through those
 * helpers, each with its own press, release, hold or repeat reading. The mouse position is kept
 * both in the PlayerMouse cursor and in a separate core position.
 */
using UnityEngine;
using Rewired;
using Rewired.Integration.UnityUI;
using Rewired.Components;
using RewiredConsts;

namespace Game.Input
{
	public class InputDeviceRewired : InputDevice
	{
		/// <summary>
		/// -1 marks an unbound device; the constructor keeps it for any player id outside 0 to 3.
		/// </summary>
		private int m_PlayerId = -1;

		/// <summary>
		/// Scratch vector shared by the two-axis Game_ and Worldmap_ queries; Vector2 is a struct,
		/// so callers receive a copy and later writes here don't change values already returned.
		/// </summary>
		private Vector2 TMP_VEC2	= new Vector2();
		
		// Cached States
		private bool m_IsAttached			= false;
		private bool m_IsJoystickAttached	= false;
		private bool m_IsLastInputWasJoystick	= false;
		private bool m_IsLastInputWasMouse		= false;
		private bool m_IsLastInputWasHandheld	= false;
		/// <summary>
		/// Holds UnityEngine.Input.anyKey from the previous InternalUpdate so a release edge can be
		/// detected.
		/// </summary>
		private bool m_bLastAnyDown				= false;
		/// <summary>
		/// True only for the InternalUpdate in which the keys went from held to not held; it is
		/// reset at the start of every update.
		/// </summary>
		private bool m_bAnyReleased				= false;

		/// <summary>
		/// Buttons and axes read as idle while unscaled time is below this; starting at
		/// construction time means nothing is ignored at first.
		/// </summary>
		private float	m_fIgnoreInputDelayTil = Time.unscaledTime;

		private PlayerMouse m_PlayerMouse	= null;

		/// <summary>
		/// Written only by SetCoreMousePos, so it still holds a position when no PlayerMouse is
		/// assigned.
		/// </summary>
		private Vector3 m_vCoreMousePosition = Vector3.zero;

		/// <summary>
		/// Ids outside 0 to 3 leave the device with no player and no mouse. With a mouse, its
		/// position events are routed into SetCoreMousePos so the core position follows the virtual
		/// cursor.
		/// </summary>
		public InputDeviceRewired(int _player, PlayerMouse _mouse = null)
		{
			TryLoadRumbleFiles();
		
			// Init
			if(0 <= _player && _player <= 3)
			{
				m_PlayerId = _player;
				m_PlayerMouse = _mouse;
				if (m_PlayerMouse != null)
				{
					m_PlayerMouse.ScreenPositionChangedEvent += OnScreenPositionChanged;
				}
			}
			else
			{
				m_PlayerId = -1;
				m_PlayerMouse = null;
			}
		}

		private void OnScreenPositionChanged(Vector2 _pos)
		{
			SetCoreMousePos(_pos);
		}

		//-------------------------------------------------------------------------------------------------
		public override void InternalUpdate()
		{
			// All flags are cleared first, so a controller that disconnects stops counting at the
			// next update.
			bool bJoystickFound = false;
			m_IsAttached = false;
			m_IsJoystickAttached = false;
			m_bAnyReleased = false;
			Player player = ReInput.players.GetPlayer(m_PlayerId);
			if (player != null)
			{
				if (player.controllers.joystickCount > 0)
				{
					for (int index = 0; index < player.controllers.joystickCount; index++)
					{
						if (player.controllers.Joysticks[index].isConnected)
						{
							bJoystickFound = true;
						}
					}
				}
				m_IsJoystickAttached = bJoystickFound;
				// A keyboard or mouse alone counts as attached. InputHandler.FetchInputForPlayer
				// uses this flag to choose between this device and the no-input device.
				if (m_IsJoystickAttached || player.controllers.hasKeyboard || player.controllers.hasMouse)
				{
					m_IsAttached = true;
				}
			}
			// Release edge example: if anyKey was true last frame and false now, m_bAnyReleased is
			// true for this frame only.
			bool bAnyDown = UnityEngine.Input.anyKey;
			if (m_bLastAnyDown && !bAnyDown)
			{
				m_bAnyReleased = true;
			}
			m_bLastAnyDown = bAnyDown;
		}

		//-------------------------------------------------------------------------------------------------
		public override void OnInputModuleUpdate()
		{
			// The locals start from the current flags, so when Rewired reports no last active
			// controller the previous state is kept.
			Controller lastController = ReInput.players.GetPlayer(m_PlayerId).controllers.GetLastActiveController();
			bool bLastWasJoystick = m_IsLastInputWasJoystick;
			bool bLastWasMouse = m_IsLastInputWasMouse;
			if (lastController != null)
			{
				switch (lastController.type)
				{
					case ControllerType.Joystick:
						{
							bLastWasJoystick = true;
							bLastWasMouse = false;
							break;
						}
					case ControllerType.Mouse:
						{
							bLastWasJoystick = false;
							bLastWasMouse = true;
							break;
						}
					// Keyboard and any other controller type clear both flags.
					default:
						{
							bLastWasJoystick = false;
							bLastWasMouse = false;
							break;
						}
				}
			}
			// Only a change into or out of joystick opens the ignore window; for example, a switch
			// at unscaledTime 10.0 ignores buttons and axes until 10.25. Mouse-only changes open
			// no window.
			if (bLastWasJoystick != m_IsLastInputWasJoystick)
			{
				m_fIgnoreInputDelayTil = Time.unscaledTime + 0.25f;
				m_IsLastInputWasJoystick = bLastWasJoystick;
			}
			if (bLastWasMouse != m_IsLastInputWasMouse)
			{
				m_IsLastInputWasMouse = bLastWasMouse;
			}
		}

		/// <summary>
		/// The PlayerMouse's Vector2 position widens to a Vector3 with z 0; without a PlayerMouse
		/// the result is zero.
		/// </summary>
		public override Vector3 MousePosition()
		{
			if (m_PlayerMouse != null)
			{
				return m_PlayerMouse.screenPosition;
			}
			return Vector3.zero;
		}

		public override Vector3 CoreMousePosition()
		{
			return m_vCoreMousePosition;
		}

		public override bool IsPointerOverUI()
		{
			Vector3 vMousePos = MousePosition();
			return InputDevice.IsInputPositionOverUIObject(vMousePos);
		}

		public override bool IsCorePointerOverUI()
		{
			Vector3 vMousePos = CoreMousePosition();
			return InputDevice.IsInputPositionOverUIObject(vMousePos);
		}

		/// <summary>
		/// Updates the core position and pushes the same point into the PlayerMouse, so both
		/// positions agree afterwards.
		/// </summary>
		public override void SetCoreMousePos(Vector2 _pos)
		{
			m_vCoreMousePosition = _pos;
			if (m_PlayerMouse != null)
			{
				m_PlayerMouse.screenPosition = _pos;
			}
		}

		//-------------------------------------------------------------------------------------------------
		public override bool IsAttached()
		{
			return m_IsAttached;
		}

		public override bool IsJoystickAttached()
		{
			return m_IsJoystickAttached;
		}

		/// <summary>
		/// Combines Rewired's any-button-up with the keyboard release edge from InternalUpdate;
		/// unlike the FetchButton queries, this path ignores the input-ignore window.
		/// </summary>
		public override bool AnyReleased()
		{
			return FetchAny(FetchType.RELEASE);
		}
		
		public override bool LastInputWasJoystick()
		{
			return m_IsLastInputWasJoystick;
		}
		
		public override bool LastInputWasMouse()
		{
			return m_IsLastInputWasMouse;
		}

		//-------------------------------------------------------------------------------------------------
		public override bool IgnoreInput()
		{
			// Strictly greater, so input resumes on the frame whose unscaled time reaches the
			// stored value.
			return (m_fIgnoreInputDelayTil > Time.unscaledTime);
		}

		private void TryLoadRumbleFiles()
		{

		}

		/// <summary>
		/// Rumble applies only while the last input came from a joystick. NONE skips the
		/// rumble-enabled check in the current save slot, so stopping works even with rumble turned
		/// off. LOW drives both motors at 0.5 and HIGH at 1.0; any other type stops vibration.
		/// </summary>
		protected override void SetRumble(RumbleType _type)
		{
			Player rePlayer = ReInput.players.GetPlayer(m_PlayerId);
			if (m_IsLastInputWasJoystick == false)
			{
				return;
			}
			if (_type != RumbleType.NONE && CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsRumbleEnabled == false)
			{
				return;
			}
			float fRumblePower = 0.0f;
			switch (_type)
			{
				case RumbleType.LOW:
					fRumblePower = 0.5f;
					break;

				case RumbleType.HIGH:
					fRumblePower = 1.0f;
					break;
			}
			if (fRumblePower > 0.0f)
			{
				const int iDefaultMotorIndex = 0;
				// A motor is raised only if its current level is at or below the request, so a
				// weaker pulse doesn't cut a stronger one: a motor at 1.0 stays there when LOW
				// asks for 0.5.
				if (rePlayer.GetVibration(iDefaultMotorIndex) <= fRumblePower)
				{
					rePlayer.SetVibration(iDefaultMotorIndex, fRumblePower, false);
				}
				const int iSecondMotorIndex = 1;
				if (rePlayer.GetVibration(iSecondMotorIndex) <= fRumblePower)
				{
					rePlayer.SetVibration(iSecondMotorIndex, fRumblePower, false);
				}
			}
			else
			{
				rePlayer.StopVibration();
			}
		}
	
		//-------------------------------------------------------------------------------------------------
		private bool FetchButton(FetchType _fType, int _action)
		{
			// During the ignore window every button reads as not pressed, whatever the fetch type.
			if (IgnoreInput())
			{
				return false;
			}
			// TRIG means pressed this frame, RELEASE means released this frame and TRIG_REPEAT
			// means Rewired's repeat timing. HOLD and any other type fall to the default and mean
			// held.
			switch (_fType)
			{
				case FetchType.RELEASE:
					return ReInput.players.GetPlayer(m_PlayerId).GetButtonUp(_action);
				case FetchType.TRIG:
					return ReInput.players.GetPlayer(m_PlayerId).GetButtonDown(_action);
				case FetchType.TRIG_REPEAT:
					return ReInput.players.GetPlayer(m_PlayerId).GetButtonRepeating(_action);
				default:
					return ReInput.players.GetPlayer(m_PlayerId).GetButton(_action);
			}
		}
		private float FetchAxis(int _action)
		{
			// During the ignore window every axis reads 0.
			if (IgnoreInput())
			{
				return 0;
			}
			return ReInput.players.GetPlayer(m_PlayerId).GetAxis(_action);
		}
		private Vector2 FetchAxis(int _actionX, int _actionY)
		{
			// Checks the window once and then reads both axes through the single-axis overload.
			if (IgnoreInput())
			{
				return Vector2.zero;
			}
			return new Vector2(FetchAxis(_actionX), FetchAxis(_actionY));
		}
		/// <summary>
		/// Adds Unity's keyboard and mouse any-key state to Rewired's any-button state for press
		/// and hold; release uses the edge from InternalUpdate instead. The ignore window doesn't
		/// apply here.
		/// </summary>
		private bool FetchAny(FetchType _fType)
		{
			switch (_fType)
			{
				case FetchType.RELEASE:
					return ReInput.players.GetPlayer(m_PlayerId).GetAnyButtonUp() || m_bAnyReleased;
				case FetchType.TRIG:
					return ReInput.players.GetPlayer(m_PlayerId).GetAnyButtonDown() || (UnityEngine.Input.anyKeyDown);
				case FetchType.HOLD:
				default:
					return ReInput.players.GetPlayer(m_PlayerId).GetAnyButton() || (UnityEngine.Input.anyKey);
			}
		}

		//-------------------------------------------------------------------------------------------------
		public override bool Gui_MouseLeft(FetchType _fType)
		{
			return FetchButton(_fType, ActionConst.MOUSELEFTBUTTON);
		}
		public override bool Gui_Submit(bool _bAlsoLeftMouseButtonAllowed = false)
		{
			// When allowed, a left mouse press submits at once; otherwise submit fires when
			// UISUBMIT is released.
			if (_bAlsoLeftMouseButtonAllowed)
			{
				if (FetchButton(FetchType.TRIG, ActionConst.MOUSELEFTBUTTON))
				{
					return true;
				}
			}
			return FetchButton(FetchType.RELEASE, ActionConst.UISUBMIT);
		}
		public override bool Gui_SubmitHold()
		{
			return FetchButton(FetchType.HOLD, ActionConst.UISUBMIT);
		}
		public override bool Gui_Cancel()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.UICANCEL);
		}
		/// <summary>
		/// The directional UI queries use repeat timing, so holding a direction keeps stepping
		/// through a menu.
		/// </summary>
		public override bool Gui_Left()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.UILEFT);
		}
		public override bool Gui_Right()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.UIRIGHT);
		}
		public override bool Gui_Up()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.UIUP);
		}
		public override bool Gui_Down()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.UIDOWN);
		}
		/// <summary>
		/// Returns 0 during the ignore window, so scrolling stops as well.
		/// </summary>
		public override float Gui_Wheel()
		{
			return FetchAxis(ActionConst.MOUSEWHEEL);
		}
		public override bool Gui_Delete()
		{
			return FetchButton(FetchType.TRIG, ActionConst.UIDELETE);
		}
		public override bool Gui_Toggle()
		{
			return FetchButton(FetchType.TRIG, ActionConst.UITOGGLE);
		}
		public override bool Gui_PageForward()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.UIPAGEFORWARD);
		}
		public override bool Gui_PageBackward()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.UIPAGEBACKWARD);
		}
		public override bool Gui_Map()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.UIMAP);
		}
		public override bool Gui_Unpause()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.UIUNPAUSE);
		}

		//-------------------------------------------------------------------------------------------------
		public override float Game_Steer()
		{
			return FetchAxis(ActionConst.STEER);
		}
		public override bool Game_SelectNextAction()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.NEXTACTION);
		}
		public override bool Game_SelectPrevAction()
		{
			return FetchButton(FetchType.TRIG_REPEAT, ActionConst.PREVACTION);
		}
		/// <summary>
		/// Kept for the interface; it always returns 0 and reads no input.
		/// </summary>
		[System.Obsolete()]
		public override float Game_CameraRot()
		{
			return 0;
		}
		public override Vector2 Game_CameraMovement()
		{
			// Fills the shared scratch vector and returns a copy of it.
			TMP_VEC2.x = FetchAxis(ActionConst.CAMHORIZONTAL);
			TMP_VEC2.y = FetchAxis(ActionConst.CAMVERTICAL);
			return TMP_VEC2;
		}
		public override Vector2 Game_CursorMovement()
		{
			TMP_VEC2.x = FetchAxis(ActionConst.CURSORHORIZONTAL);
			TMP_VEC2.y = FetchAxis(ActionConst.CURSORVERTICAL);
			return TMP_VEC2;
		}
		/// <summary>
		/// The caller chooses the fetch type, so one action can be read as press, release, hold or
		/// repeat.
		/// </summary>
		public override bool Game_Jump(FetchType _fType)
		{
			return FetchButton(_fType, ActionConst.JUMP);
		}
		public override bool Game_Interact(FetchType _fType)
		{
			return FetchButton(_fType, ActionConst.INTERACT);
		}
		public override bool Game_Confirm()
		{
			return FetchButton(FetchType.TRIG, ActionConst.CONFIRMACTION);
		}
		public override bool Game_Boost(FetchType _fType)
		{
			return FetchButton(_fType, ActionConst.BOOST);
		}
		[System.Obsolete()]
		public override bool Game_Horn(FetchType _fType)
		{
			return false;
		}
		/// <summary>
		/// Pause, map and cancel fire when the button is released, not when it is pressed.
		/// </summary>
		public override bool Game_Pause()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.PAUSE);
		}
		public override bool Game_Map()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.MAP);
		}
		public override bool Game_Cancel()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.CANCEL);
		}
		public override bool Game_ToggleColor(FetchType _fType)
		{
			return FetchButton(_fType, ActionConst.TOGGLECOLOR);
		}
		public override float Game_Zoom()
		{
			return FetchAxis(ActionConst.ZOOM);
		}
		public override bool Game_Focus()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.FOCUSSELECTION);
		}

		//-------------------------------------------------------------------------------------------------
		public override bool Worldmap_Confirm()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.WORLDMAPCONFIRM);
		}
		public override bool Worldmap_ZoomOut()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.WORLDMAPZOOMOUT);
		}
		/// <summary>
		/// World-map directions use TRIG, giving one step per press, unlike the repeating GUI
		/// directions.
		/// </summary>
		public override bool Worldmap_Up()
		{
			return FetchButton(FetchType.TRIG, ActionConst.WORLDMAPUP);
		}
		public override bool Worldmap_Down()
		{
			return FetchButton(FetchType.TRIG, ActionConst.WORLDMAPDOWN);
		}
		public override bool Worldmap_Left()
		{
			return FetchButton(FetchType.TRIG, ActionConst.WORLDMAPLEFT);
		}
		public override bool Worldmap_Right()
		{
			return FetchButton(FetchType.TRIG, ActionConst.WORLDMAPRIGHT);
		}
		public override bool Worldmap_Next()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.WORLDMAPNEXT);
		}
		public override bool Worldmap_Prev()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.WORLDMAPPREV);
		}
		public override bool Worldmap_JumpToCurrent()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.WORLDMAPCURRENT);
		}
		public override bool Worldmap_Pause()
		{
			return FetchButton(FetchType.RELEASE, ActionConst.WORLDMAPPAUSE);
		}
		public override Vector2 Worldmap_Move()
		{
			TMP_VEC2.x = FetchAxis(ActionConst.WORLDMAPHORIZONTAL);
			TMP_VEC2.y = FetchAxis(ActionConst.WORLDMAPVERTICAL);
			return TMP_VEC2;
		}

	}
}
