/*
 * Connects the arena session to the scene objects for camera, cursor and grid display. OnStart
 * finds them by type or tag, resets the camera, deactivates cursor input and links the 2D cursor
 * to the arena cursor; OnEnd undoes that link. Most camera focus methods first deactivate and
 * recentre the cursor and turn off free camera movement before handing the target to the camera
 * interface. Input locks and tutorial dialogs are forwarded to their managers.
 */
using Data.Arena;
using Game.Data;
using Game.Sound;
using Rewired;
using TMPro;

namespace Game.Arena
{
	public class CUserInterfaceController : CSessionControllerBase
	{
		private CCameraInterface m_cameraInterface;
		private CInputCursorMovement m_cursorInput;
		private CArenaCursor m_arenaCursor;
		private CVirtualGridRenderer m_virtualGridRenderer;

		private C2DCursor m_2dCursor;

		public CPathRenderer PathRenderer;
		public CPathRendererContainer EntityPathContainer;

		/// <summary>
		/// False until OnStart has found the cursor input.
		/// </summary>
		public bool IsCursorActive
		{
			get { return ((m_cursorInput == null) == false && (m_cursorInput.IsActive())); }
		}

		public override void OnStart()
		{
			base.OnStart();
			// Each lookup expects its object in the scene. If one is missing, the call that
			// follows it throws.
			m_cameraInterface = UnityEngine.Object.FindObjectOfType<CCameraInterface>();
			m_cameraInterface.DoReset();
			m_cursorInput = UnityEngine.Object.FindObjectOfType<CInputCursorMovement>();
			m_cursorInput.Activate(false);
			// The arena cursor is read from the cursor input, so that lookup has to come first.
			m_arenaCursor = m_cursorInput.m_arenaCursor;
			m_virtualGridRenderer = UnityEngine.Object.FindObjectOfType<CVirtualGridRenderer>();
			m_virtualGridRenderer.Initialize();
			this.PathRenderer = UnityEngine.GameObject.FindGameObjectWithTag("MovePathRenderer").GetComponent<CPathRenderer>();
			this.EntityPathContainer = UnityEngine.Object.FindObjectOfType<CPathRendererContainer>();

			m_2dCursor = UnityEngine.GameObject.FindGameObjectWithTag("RewiredCanvas").GetComponentInChildren<C2DCursor>(true);
			m_2dCursor.InjectArenaCursor(m_arenaCursor);
		}

		public override void OnEnd()
		{
			base.OnEnd();
			this.m_2dCursor.UnlinkArenaCursor();
		}

		public void FocusGridTile(SGridCoord _coords, System.Action _complete, float _speedFactor = 1f)
		{
			// Turns off the cursor, recentring it, and the free camera, plays the zoom sound, then
			// moves the camera to the tile's centre in 3D. _complete is passed on to the camera.
			this.ActivateCursor(false, true);
			this.ActivateFreeCam(false);
			CSoundManager.PlaySfx("sfx_ing_gui_roundzoom_camera", false);
			m_cameraInterface.FocusPosition(_coords.GridCenterTo3DPos(), _complete, _speedFactor);
		}

		public void FocusGridTileInstant(SGridCoord _coords)
		{
			m_cameraInterface.FocusPositionInstant(_coords.GridCenterTo3DPos());
		}

		public void FocusMovingTarget(ConcreteEntityPathMover _mover)
		{
			this.ActivateCursor(false, true);
			this.ActivateFreeCam(false);
			m_cameraInterface.FocusMovingTarget(_mover.transform);
		}

		public void OrbitEntity(ConcreteEntity _entity)
		{
			this.ActivateCursor(false, true);
			this.ActivateFreeCam(false);
			m_cameraInterface.OrbitTarget(_entity.transform);
		}

		public void FocusTargets(UnityEngine.Transform[] _targets)
		{
			this.ActivateCursor(false, true);
			this.ActivateFreeCam(false);
			m_cameraInterface.FocusTargets(_targets);
		}

		/// <summary>
		/// Converts each spot to its virtual tile's transform, keeping the spot order, and focuses
		/// on all of them. Unlike the other focus methods, it leaves the cursor and free camera as
		/// they are.
		/// </summary>
		public void FocusTargets(SGridSpots _gridsTiles)
		{
			System.Collections.Generic.IList<SGridCoord> coords = _gridsTiles.GetCoords();
			UnityEngine.Transform[] targets = new UnityEngine.Transform[coords.Count];

			for (int i = 0; i < coords.Count; i++)
			{
				SGridCoord coord = coords[i];
				targets[i] = this.GetVirtualTileRenderer(coord);
			}

			m_cameraInterface.FocusTargets(targets);
		}

		public void ResetCameras()
		{
			m_cameraInterface.DoReset();
		}

		private void CenterCursor()
		{
			m_cursorInput.CenterCursor();
		}

		/// <summary>
		/// Centring happens before activation changes. A delayed CURSOR_GRIDPOS_CHANGED event is
		/// dispatched in both cases.
		/// </summary>
		public void ActivateCursor(bool _activate, bool _center = false)
		{
			if (_center)
			{
				CenterCursor();
			}
			m_cursorInput.Activate(_activate);
			INGAME_EVENT.CURSOR_GRIDPOS_CHANGED.DispatchDelayed(2);
		}

		/// <summary>
		/// The cursor is recentred only when it controls the camera. The camera is always reset
		/// before free movement is switched.
		/// </summary>
		public void ActivateFreeCam(bool _activate)
		{
			if(CArenaInputManager.Instance.CursorControlsCam == true )
				CenterCursor();
			m_cameraInterface.DoReset();
			m_cameraInterface.ActivateFreeCamMovement(_activate);
		}

		/// <summary>
		/// Returns SGridCoord.Invalid until the arena cursor has been found.
		/// </summary>
		public SGridCoord GetCursorPos()
		{
			if (m_arenaCursor == null)
			{
				return SGridCoord.Invalid;
			}
			return m_arenaCursor.SelectedGridPos;
		}

		/// <summary>
		/// Binds the grid renderer and the cursor to the same mode.
		/// </summary>
		public void BindToBehaviourMode(CBehaviourMode _mode)
		{
			m_virtualGridRenderer.BindToBehaviourMode(_mode);
			m_arenaCursor.BindToBehaviourMode(_mode);
		}

		public UnityEngine.Transform GetVirtualTileRenderer(SGridCoord _coord)
		{
			return m_virtualGridRenderer.GetTile(_coord).transform;
		}

		public void ClearInputLocks()
		{
			CArenaInputManager.Instance.Clear();
		}

		public void SetInputEnabled(bool _enabled, EArenaInputLockReason _reason)
		{
			CArenaInputManager.Instance.SetMoveInputEnabled(_enabled, _reason);
		}

		public void ShowTutorialDialog(string m_dialogId, System.Action _onComplete)
		{
			CTutorialManager.Instance.ShowTutorialDialog(m_dialogId, _onComplete, true);
		}
	}
}
