/*
 * Drives the arena grid cursor in two modes chosen by CursorControlsCam. In that mode the cursor
 * moves by relative input, is clamped to a bounds collider, and the camera follows it each frame.
 * Otherwise the cursor snaps to the base plane under the pointer, and the camera pans near screen
 * edges. Interact input plays a sound and publishes the selected grid coordinate through OnSubmit
 * and the event bus, subject to tutorial locks.
 */
using System;
using Game.Data;
using Game.Input;
using Game.Menu;
using Game.Sound;
using Rewired;
using UnityEngine;

namespace Game.Arena {
	public class CInputCursorMovement : CInputEntity {
		public event Action<SGridCoord> OnSubmit;

		/// <summary>
		/// Scales the edge-pan direction; a full edge step moves the camera 0.5 per call.
		/// </summary>
		const float CAM_MOVE_FACTOR = .5f; 
		

		public CArenaCursor   m_arenaCursor;
		public Collider       m_bounds;

		public Transform      m_camTarget;
		public CInputCamMovement m_camMovement;

		LayerMask m_baseLayerMask;


		protected override void Awake() {
			base.Awake();
		}


		protected override void Start() {
			base.Start();
		
			m_baseLayerMask = LayerMask.GetMask("BasePlane");

			if(CArenaInputManager.Instance.CursorControlsCam) {
				InputHandler.PlayerInput.SetCoreMousePos(new Vector2(Screen.width/2, Screen.height/2));
			}
		}


		protected override void Update() {
			base.Update();
			
			if(CArenaInputManager.Instance.CursorControlsCam) {
				m_arenaCursor.SetActive(true);
				m_camMovement.SetPosition(m_arenaCursor.transform.position);
			} else {
				m_arenaCursor.SetActive(!InputHandler.PlayerInput.IsPointerOverUI());
			}

		}

		protected override void ProcessInput() {

			// Nothing is processed, submits included, while the cursor reports inactive.
			if(!m_arenaCursor.IsActive) {
				return;
			}
			
			ProcessSubmit();

			if(CArenaInputManager.Instance.CursorControlsCam) {
				ProcessMouseByRelativeInput();
				ClampCursorToBounds();
			}
			else {
				ProcessMouseByScreenCursor();
				ProcessCursorAtBorder();
			}
			
		}

		void ClampCursorToBounds() {
			Vector3 t = m_arenaCursor.transform.position;
			Bounds b = m_bounds.bounds;
			t.x      = Mathf.Clamp(t.x, b.min.x, b.max.x);
			// Height is pinned to the bounds centre so the cursor stays on one plane.
			t.y		 = b.center.y;
			t.z      = Mathf.Clamp(t.z, b.min.z, b.max.z);
			m_arenaCursor.transform.position = t;
		}

		void ProcessSubmit() {

            if (InputHandler.PlayerInput.Game_Interact(FetchType.TRIG)) {
                
                // Under the grid tutorial lock, only tiles with a lock exception accept a submit;
                // others play the invalid sound and stop.
                if(CTutorialManager.Instance.IsInputLockSet(CTutorialManager.ETutorialInputLockLayer.LOCK_ARENA_GRID)) {
                    if (CTutorialManager.Instance.GetLockExceptionByGridCoord(m_arenaCursor.SelectedGridPos) == null) {
                        CSoundManager.PlaySfx("sfx_ing_gui_invalid_action", false);
                        return;
                    }
                }

                // A non-interactable cursor still submits; only the sound differs.
                if(!m_arenaCursor.CanInteract) {			
                    CSoundManager.PlaySfx("sfx_ing_gui_invalid_action", false);
                }
                else {
                    CSoundManager.PlaySfx("sfx_ing_gui_cursor_click", false);
                }
                
                OnSubmit?.Invoke(m_arenaCursor.SelectedGridPos);
                EventBusExtensions.Dispatch(INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT, m_arenaCursor.SelectedGridPos);
            }
        }

        void ProcessMouseByRelativeInput() {
	        var p = InputHandler.PlayerInput.Game_CursorMovement();
	        // Input (1,0) at 0.02 s per frame becomes 0.4; input y maps to the cursor's local z.
	        p *= Time.deltaTime * 20;
	        m_arenaCursor.transform.Translate(p.x, 0, p.y);
        }

		internal void CenterCursor() {
			if(CArenaInputManager.Instance.CursorControlsCam) {
				Vector3 cp = m_camTarget.position;
				cp.y = m_arenaCursor.transform.position.y;
				m_arenaCursor.transform.position = cp;
			}
		}

		void ProcessMouseByScreenCursor() {
			Vector3 mp = InputHandler.PlayerInput.CoreMousePosition();
			// Rays missing the base plane within 50 units leave the cursor where it was.
			if (Physics.Raycast(CMainCam.Instance.ScreenPointToRay(mp), out RaycastHit hit, 50f, m_baseLayerMask)) {
				m_arenaCursor.transform.position = hit.point;				
			}
		}

		void ProcessCursorAtBorder() {
			Vector3 mp = InputHandler.PlayerInput.CoreMousePosition();
			Vector3 vp = CMainCam.Instance.ScreenToViewportPoint(mp);

			// Viewport coordinates run 0 to 1, and the outer 10% on each side counts as an edge.
			// Example: vp (0.95, 0.5) gives right 1, the others 0.
			int upper = vp.y > .9f?   1 : 0;
			int right = vp.x > .9f?   1 : 0;
			int lower = vp.y < .1f? -1 : 0;
			int left  = vp.x < .1f? -1 : 0;

			Vector2 dir = Vector2.zero;

			if(InputHandler.PlayerInput.LastInputWasJoystick()) {
				dir = InputHandler.PlayerInput.Game_CursorMovement();
			} else {
				dir.x = right + left;
				dir.y = upper + lower;
			}

			
			// A joystick direction pans an axis only when the pointer is also at the matching
			// edge; stick x 0.7 pans only with the pointer in the right 10%.
			bool goX = ((right != 0) && (dir.x > 0)) || ((left  != 0) && (dir.x < 0));
			bool goZ = ((upper != 0) && (dir.y > 0)) || ((lower != 0) && (dir.y < 0));

			if(goX || goZ) {
				Vector3 delta = new Vector3();
		
				if(goX) {
					delta.x = dir.x;
				}
				if(goZ) {
					delta.z = dir.y;
				}				
				
				m_camMovement.Translate(delta * CAM_MOVE_FACTOR);
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			m_arenaCursor.gameObject.SetActive(true);
		}

		protected override void OnDisable() {
			base.OnDisable();
			m_arenaCursor.gameObject.SetActive(false);
		}
	}
	
}
