using UnityEngine;


/// <summary>
/// Drives the camera through PolarSystem with (x, y, radius, roll) coords. x and y move linearly
/// while radius and roll ease in with t*t.
/// </summary>
public class CPolarCam : MonoBehaviour
{
    [SerializeField]
    private CPolarSystem m_PolarSystem;
    [SerializeField]
    private float m_fCamRadius;
    [SerializeField]
    private float m_fCamRoll;

    // this is the most recently requested set of view-params,
    // it defaults to the initial ones
    [SerializeField]
    private Vector4 m_vBaseView = Vector4.zero;
    private Vector4 m_vCurPolarCoords = Vector4.zero;     // current polar coords in euler radians and radius
    private Vector4 m_vDstPolarCoords = Vector4.zero;     // target polar coords
    private Vector4 m_vSrcPolarCoords = Vector4.zero;

    private bool m_bIsZoomed;
    private bool m_bIsScrollAnim;
    private float m_fElapsedTime;
    private float m_fMoveTime;


    public CPolarSystem PolarSystem { get { return m_PolarSystem; } set { m_PolarSystem = value; } }
    public bool IsZoomed { get { return m_bIsZoomed; } }
    public bool IsAnimating { get { return m_fElapsedTime < m_fMoveTime; } }
    public bool IsCurrentlyZooming { get { return IsZoomed && IsAnimating && !m_bIsScrollAnim; } }

    public float CamRadius
    {
        get { return m_fCamRadius; }
        set { if (value <= 0.0f) { m_fCamRadius = 0.0f; } else { m_fCamRadius = value; } }
    }

    public float CamRoll
    {
        get { return m_fCamRoll; }
        set { m_fCamRoll = value; }
        // Roll - In radian, around Z axes. Allows rotating "horizontal line" that
        // passes through cam and target.  When target is "on top of" camera, then
        // roll is have rotated around vertical camera view axis (shifted polars).
        // But, when target is "next to" camera, then roll is as if looking through
        // an angled "sniper rifle scope" ...
    }

    public float CamRollDeg
    {
        get { return m_fCamRoll * Mathf.Rad2Deg; }
        set { m_fCamRoll = value * Mathf.Deg2Rad; }
    }

    public Vector4 BaseViewCoords
    {
        get { return m_vBaseView; }
        set { m_vBaseView = value; }
    }

    public Vector4 CurPolarCoords { get { return m_vCurPolarCoords; } }

    // Radius & Roll are optional parameters; -1 keeps the current values
    public void MoveTo2(Vector2 _vPolar, float _fTime, float _radius = -1, float _roll = -1)
    {
        Vector4 polarCoords = _vPolar;
        polarCoords.z = _radius == -1 ? this.CamRadius : _radius;
        polarCoords.w = _roll == -1 ? this.CamRoll : _roll;

        MoveTo4(polarCoords, _fTime);
    }

    public void MoveTo4(Vector4 _vPolar, float _fTime)
    {
        if (PolarSystem == null)
            return;

        // Update does not run outside play mode, so any animation would never advance. Force an
        // immediate snap instead.
        if (!Application.isPlaying)
            _fTime = 0;

        m_bIsScrollAnim = false;

        // Moves of 50 ms or less snap at once. IsZoomed is recomputed only here: radius more than
        // 0.1 below the base radius counts as zoomed.
        if (_fTime <= 50f / 1000f)
        {
            m_bIsZoomed = _vPolar.z < m_vBaseView.z - 0.1f;
            m_fElapsedTime = 0;
            m_fMoveTime = 0;
            m_vCurPolarCoords = _vPolar;
            m_vDstPolarCoords = _vPolar;
            m_vSrcPolarCoords = _vPolar;
            PolarSystem.SetPolarCoords4Cam(this.gameObject, _vPolar);
        }
        else
        {
            // Requesting the current coords cancels any running animation and leaves the camera
            // where it is.
            if (m_vCurPolarCoords == _vPolar)
            {
                m_fElapsedTime = 0;
                m_fMoveTime = 0;
                m_vSrcPolarCoords = m_vCurPolarCoords;
                m_vDstPolarCoords = m_vCurPolarCoords;
            }
            else
            {
                m_fElapsedTime = 0;
                m_fMoveTime = _fTime;
                m_vSrcPolarCoords = m_vCurPolarCoords;
                m_vDstPolarCoords = _vPolar;
            }
        }
    }

    public void SetToInitialView(float _fTime)
    {
        if (PolarSystem == null)
            return;

        if (_fTime <= 50f / 1000f)
        {
            m_fElapsedTime = 0;
            m_fMoveTime = 0;
            m_vCurPolarCoords = BaseViewCoords;
            m_vSrcPolarCoords = BaseViewCoords;
            m_vDstPolarCoords = BaseViewCoords;

            PolarSystem.SetPolarCoords4Cam(this.gameObject, BaseViewCoords);
            m_bIsZoomed = false;
        }
        else
            MoveTo4(BaseViewCoords, _fTime);
    }

    //animate to new position
    void Update()
    {
        // new position has not yet been reached?
        if (m_fElapsedTime < m_fMoveTime)
        {
            m_fElapsedTime += Time.deltaTime;
            // Stretching the move time to the elapsed time makes t exactly 1 on an overshooting
            // frame, so the destination is always reached.
            if (m_fElapsedTime > m_fMoveTime)
                m_fMoveTime = m_fElapsedTime;

            float t = m_fElapsedTime / m_fMoveTime;
            if (t >= 1.0f)
                FinishAnimation();
            else
            {
                Vector2 posxy = Vector2.Lerp(m_vSrcPolarCoords, m_vDstPolarCoords, t);
                float radius = Mathf.Lerp(m_vSrcPolarCoords.z, m_vDstPolarCoords.z, t * t);
                float roll = Mathf.Lerp(m_vSrcPolarCoords.w, m_vDstPolarCoords.w, t * t);
                m_vCurPolarCoords = new Vector4(posxy.x, posxy.y, radius, roll);
                PolarSystem.SetPolarCoords4Cam(this.gameObject, m_vCurPolarCoords);
            }
        }
    }

    /// <summary>
    /// Passing -1 takes the snap branch of MoveTo4, which pushes the final coords to PolarSystem,
    /// refreshes IsZoomed and clears the scroll flag.
    /// </summary>
    private void FinishAnimation()
    {
        m_fElapsedTime = 0;
        m_fMoveTime = 0;
        m_vCurPolarCoords = m_vDstPolarCoords;
        m_vSrcPolarCoords = m_vDstPolarCoords;

        // update view params, that indicate whether it is zoomed in or not
        MoveTo4(m_vCurPolarCoords, -1.0f);
    }

    public void AddScrollValue(Vector2 _vScroll)
    {
        // Scrolling works only while zoomed, and may not interrupt a zoom animation. It may
        // retarget an earlier scroll animation.
        if (!IsZoomed || (IsAnimating && !m_bIsScrollAnim))
            return;

        Vector4 polarDelta = Vector4.zero;      // in euler radians
        // 0.06 degrees per scroll unit, so a scroll of 100 moves 6 degrees. The x direction is
        // inverted.
        polarDelta.x = _vScroll.x * -0.06f * Mathf.Deg2Rad;
        polarDelta.y = _vScroll.y * 0.06f * Mathf.Deg2Rad;
        Vector4 polar = m_vCurPolarCoords + polarDelta;

        //clamp x&y coords
        polar.x = Mathf.Clamp(polar.x * Mathf.Rad2Deg, 89f - 20f, 90f + 15f) * Mathf.Deg2Rad;       // restrict to positive euler angles
        // Allowed range is 69 to 105 degrees for x and 74 to 105 degrees for y.
        polar.y = Mathf.Clamp(polar.y * Mathf.Rad2Deg, 91f - 17f, 90f + 15f) * Mathf.Deg2Rad;

        MoveTo4(polar, 0.2f);

        // Set after MoveTo4 because MoveTo4 clears it.
        m_bIsScrollAnim = true;
    }
}
