/*
 * Queue action that switches the arena camera to free mode, orbiting an entity, or focusing grid
 * spots, then completes either immediately or after a timer.
 */
using Game.Data;
using DG.Tweening;

namespace Game.Arena {
	public class CArenaActionCamera : CArenaAction {
		public enum ECamMode {
			FREE_CAM,
			ORBIT_ENTITY,
			FOCUS_GRID_SPOTS,
		}

		readonly ConcreteEntity m_entity;
		readonly SGridSpots     m_spots;
		readonly float          m_completeAfterDelay;
		readonly ECamMode       m_mode;
		

		/// <summary>
		/// Leaves m_spots at its default value, so it suits modes that do not read spots.
		/// </summary>
		public CArenaActionCamera(ECamMode _camMode, ConcreteEntity _entity = null, float _completeAfterDelay = 0) {
			m_entity             = _entity;
			m_completeAfterDelay = _completeAfterDelay;
			m_mode               = _camMode;
		}

		/// <summary>
		/// Leaves m_entity null, so it suits modes that do not orbit an entity.
		/// </summary>
		public CArenaActionCamera(ECamMode _camMode, SGridSpots _focusSpots, float _completeAfterDelay = 0) {
			m_spots              = _focusSpots;
			m_completeAfterDelay = _completeAfterDelay;
			m_mode               = _camMode;
		}
	

		protected override void OnExecute() {
			
			switch(m_mode) {
				case ECamMode.FREE_CAM:
					CSimpleSessionAccessProvider.UIController(this).ActivateFreeCam(true);
					break;
	
				case ECamMode.ORBIT_ENTITY:
					CSimpleSessionAccessProvider.UIController(this).OrbitEntity(m_entity);
					break;
	
				case ECamMode.FOCUS_GRID_SPOTS:
					CSimpleSessionAccessProvider.UIController(this).FocusTargets(m_spots);
					break;
	
				default:
					StringExtensions.ThrowException("unknown camera mode");
					break;
			}
	
			
			// With 0 or a negative delay the action completes immediately; otherwise a timer calls
			// CallComplete after the delay, so later queued actions wait for the camera.
			if (m_completeAfterDelay > 0) {
				CTimerManager.Instance.AddTimer("cam action", m_completeAfterDelay, timer => CallComplete());
			} else {
				CallComplete();
			}


		}
	}
}
