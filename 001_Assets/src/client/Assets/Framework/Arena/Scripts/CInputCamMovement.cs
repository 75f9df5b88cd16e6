/*
 * Moves a camera target across the ground and zooms an isometric virtual camera from player input.
 * Each frame ProcessInput translates the target along the camera-movement axis, unless the cursor
 * already controls the camera, and then applies zoom. Every move, whether from input, Translate or
 * SetPosition, goes through ClampCamera, which keeps the target inside the bounds collider on x
 * and z and pins its height to the bounds centre. Zoom writes the framing transposer's camera
 * distance, clamped to the min/max range. Start must run first, because it caches that transposer.
 */
using Cinemachine;
using Game.Input;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Arena
{
    /// <summary>
    /// Handels input for the camera and movement of the camera target on the ground.
    /// </summary>
    public class CInputCamMovement : CInputEntity
    {
        /// <summary>
        /// Target that the camera is focussing
        /// </summary>
        public Transform m_camTarget;
        /// <summary>
        /// Collider that defines clamping bounds
        /// </summary>
        public Collider m_bounds;
        /// <summary>
        /// Reference to the isometric 
        /// </summary>
        public CinemachineVirtualCamera m_vIsoCam;

        /// <summary>
        /// Cached in Start. ProcessZoom writes to it directly, so the virtual camera's body stage
        /// must be a framing transposer.
        /// </summary>
        private CinemachineFramingTransposer m_framingTransposer;
        
        /// <summary>
        /// Starting distance edited in the inspector. OnValidate clamps it into [m_camMinDistance,
        /// m_camMaxDistance] before writing it to the transposer.
        /// </summary>
        [RangeAttribute(0.1f, 100f)]
        public float m_camDistance = 15;
        /// <summary>
        /// These limits apply both in OnValidate and to every zoom step in ProcessZoom.
        /// </summary>
        public float m_camMaxDistance = 18;
        public float m_camMinDistance = 10;

        /// <summary>
        /// Zoom rates per second. ZoomSpeedFactor picks m_zoomSpeedMouse when the input type is
        /// Keyboard and m_zoomSpeed otherwise.
        /// </summary>
        public float m_zoomSpeed = 10;
        public float m_zoomSpeedMouse = 30;

        /// <summary>
        /// Runs when inspector values change and writes the clamped distance to the transposer. For
        /// example, 25 with limits 10 to 18 becomes 18. Nothing is written if the body stage is not
        /// a framing transposer.
        /// </summary>
        private void OnValidate()
        {
            var body = m_vIsoCam.GetCinemachineComponent(CinemachineCore.Stage.Body);
            var _transposer = body as CinemachineFramingTransposer;
            if (_transposer != null)
            {
                _transposer.m_CameraDistance = Mathf.Clamp(m_camDistance, m_camMinDistance, m_camMaxDistance);
            }
        }

		protected override void Start()
		{
			base.Start();
			
			// The transposer is looked up once here, so ProcessZoom can write the distance each
			// frame without repeating the lookup.
			m_framingTransposer = m_vIsoCam.GetCinemachineComponent(CinemachineCore.Stage.Body) as CinemachineFramingTransposer;

			// forcefully (re-)place the cam target 
			m_camTarget.position = m_bounds.transform.position;
		}

		/// <summary>
		/// Zoom runs every frame, even while movement is skipped because the cursor controls the
		/// camera.
		/// </summary>
		protected override void ProcessInput()
		{
			//this script causing jitter if cursor is controlling cam - since both are translating
			if (!CArenaInputManager.Instance.CursorControlsCam)
			{
				Vector2 vec = InputHandler.PlayerInput.Game_CameraMovement();

				// The 2D axis is mapped to the ground plane: x stays x, y becomes z, and height is
				// 0.
				Translate( new Vector3( vec.x, 0, vec.y ) );
			}

			ProcessZoom();
		}

        /// <summary>
        /// Chooses the zoom rate from the input type currently fetched.
        /// </summary>
        private float ZoomSpeedFactor
        {
            get
            {
                var _inputType = SwitchingOptionsDRALAVIA.FetchInputType();
                if (_inputType == SwitchingOptionsDRALAVIAInputType.Keyboard)
                {
                    return m_zoomSpeedMouse;
                }
                return m_zoomSpeed;
            }
        }
        
        private void ProcessZoom()
		{
			float _zoomAmount = InputHandler.PlayerInput.Game_Zoom();

			// A zero zoom axis leaves the distance untouched.
			if (_zoomAmount != 0)
            {
                // Scaling by frame time makes the rate per second. For example, an axis of 1 at
                // 0.02 s with a factor of 30 gives 0.6 units.
                _zoomAmount *= Time.deltaTime * ZoomSpeedFactor;
                // Positive input moves the camera closer by subtracting from the distance. The
                // result is clamped, so 10.3 − 0.6 = 9.7 is raised to a minimum of 10.
                m_framingTransposer.m_CameraDistance =
                    Mathf.Clamp(
                        m_framingTransposer.m_CameraDistance - _zoomAmount,
                        m_camMinDistance,
                        m_camMaxDistance
                    );
            }
		}

		/// <summary>
		/// Places the target at a world position and then clamps it, so a point outside the
		/// collider ends up on its edge at the bounds-centre height.
		/// </summary>
		public void SetPosition(Vector3 _position)
		{
			m_camTarget.transform.position = _position;

            ClampCamera();
		}

		public void Translate(Vector3 targetVec)
		{
			// Space.Self moves the target along its own rotated axes rather than world axes;
			// clamping follows.
			m_camTarget.Translate( targetVec, Space.Self);

            ClampCamera();
		}

        /// <summary>
        /// Clamps x and z to the collider's world-space bounding box and replaces y with the box's
        /// centre height, so the target never leaves the box or changes height.
        /// </summary>
        private void ClampCamera()
        {
            Vector3 _pos = m_camTarget.position;

            Bounds _bounds = m_bounds.bounds;
            _pos.x = Mathf.Clamp(_pos.x, _bounds.min.x, _bounds.max.x);
            _pos.y = _bounds.center.y;
            _pos.z = Mathf.Clamp(_pos.z, _bounds.min.z, _bounds.max.z);

            m_camTarget.position = _pos;
        }
	}
}
