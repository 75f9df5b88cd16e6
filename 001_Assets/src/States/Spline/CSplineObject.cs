/*
 * Keeps an array of control points and evaluates a Catmull-Rom curve through them, with lookups by
 * distance along the spline. Setting Points or calling AdjustControlPoint runs SetupDistances,
 * which caches per-segment straight-line lengths and their sum. Every distance-based query turns a
 * distance into the curve parameter t by walking those cached lengths, then evaluates GetPoint or
 * GetVelocity. Distances are therefore chord lengths between control points, not the length of the
 * curve itself. In the editor the points can be read from or written to child transforms,
 * optionally grounded through CObjectToGround. m_bIsCircleSpline wraps index and distance lookups
 * for closed loops.
 */
using UnityEngine;

namespace Dralavia.Spline {
    [ExecuteInEditMode()]
    public class CSplineObject : MonoBehaviour
    {
        public float Distance // Summary all Distance from Spline over all Points
        {
            get
            {
                // The cached total from SetupDistances; it only matches m_Points while every write
                // goes through the Points setter or AdjustControlPoint.
                return m_fSumDistance;
            }
        }
        public Vector3[] Points
        {
            get
            {
                // Returns a copy, so callers cannot change m_Points without SetupDistances
                // running.
                return m_Points.Clone() as Vector3[];
            }
            set
            {
                // Arrays with fewer than two points log an error and leave the current points and
                // distances unchanged.
                if (value.Length < 2)
                {
                    CDralaviaDebug.LogError("At least 2 Points Required for Spline");
                    return;
                }

                if (value == null)
                    m_Points = new Vector3[0];
                else
                    m_Points = value.Clone() as Vector3[];

                SetupDistances();
            }
        }

        /// <summary>
        /// Return Position and Also Return distance on spline from Nearest point
        /// </summary>
        /// <param name="_pos"></param>
        /// <param name="_storeTo"></param>
        /// <returns></returns>
        public bool FindNearestPointOnSpline(Vector3 _pos, out Vector3 _storeTo)
        {
            _storeTo = Vector3.zero;
            // A result of -1 (no points) becomes false; otherwise the chord distance is mapped
            // onto the curve by GetPointByDistance.
            float dist = FindNearestPointDistanceOnSpline(_pos);
            if (dist < 0)
                return false;
            _storeTo = GetPointByDistance(dist);
            return true;
        }
        /// <summary>
        /// Returns the distance along the spline of the spot nearest to _pos. A first pass checks
        /// each control point; a second pass projects _pos onto each straight segment and keeps
        /// whichever candidate is closer.
        /// </summary>
        public float FindNearestPointDistanceOnSpline(Vector3 _pos)
        {
            // Less or Equal Check
            if (NumPoints == 0)
                return -1;
            // Find nearest single point candidate
            if (NumPoints == 1)
                return 0;

            // Calculation trys
            float minDistance = -1;
            float closest = float.MaxValue;
            float curDistance = 0;
            // Iterate all points
            for (int i = 0; i < NumPoints; ++i)
            {
                // get Distance
                Vector3 delta = _pos - m_Points[i];
                float mag = delta.sqrMagnitude;
                // curDistance becomes the cumulative distance of point i before it is compared.
                if (i > 0)
                    curDistance += m_SegmentDistances[i - 1];
                // when equal its a nearest point! break this stuff
                if (mag <= 0.0001f)
                {
                    minDistance = curDistance;
                    return minDistance;
                }
                else
                {
                    float fMag = Mathf.Sqrt(mag);
                    if (fMag < closest)
                    {
                        closest = fMag;
                        minDistance = curDistance;
                    }
                }
            }

            // Iterate all segments
            // Project Position on Segment and Check if inside line
            curDistance = 0;
            for (int i = 1; i < NumPoints; ++i)
            {
                // Zero-length segments are skipped; they have no direction to project onto.
                if (m_SegmentDistances[i - 1] <= 0)
                    continue;

                // Main Direction
                Vector3 deltaP = _pos - m_Points[i - 1];
                Vector3 lineDist = m_Points[i] - m_Points[i - 1];
                lineDist.Normalize();

                // Project
                float distanceOnSpline = Vector3.Dot(deltaP, lineDist);
                // A projection counts only if its foot lies within the segment; spots beyond
                // either end are already covered by the endpoint pass.
                if (distanceOnSpline >= 0 && distanceOnSpline <= m_SegmentDistances[i - 1])
                {
                    // My Pos is on Spline? when not, calculate closest distance to edge
                    float P = Mathf.Sqrt((deltaP.sqrMagnitude - distanceOnSpline * distanceOnSpline));
                    if (P < closest)
                    {
                        closest = P;
                        minDistance = curDistance + distanceOnSpline;
                    }
                }
                curDistance += m_SegmentDistances[i - 1];
            }

            // When we reach this Point return Min value 
            return minDistance;
        }

        private void SetupDistances()
        {
            // Fills m_SegmentDistances[i-1] with the length from point i-1 to point i, and
            // m_fSumDistance with their total.
            if (NumPoints == 0)
            {
                m_SegmentDistances = new float[0];
                m_fSumDistance = 0.0f;
                return;
            }

            m_SegmentDistances = new float[NumPoints - 1];
            m_fSumDistance = 0.0f;
            // Default add up all Points distances
            for (int i = 1; i < NumPoints; i++)
            {
                float sqrDist = (m_Points[i] - m_Points[i - 1]).sqrMagnitude;
                // Segments shorter than 0.01 units are stored as zero, so the distance searches
                // never select them.
                if (sqrDist >= 0.0001f)
                {
                    m_SegmentDistances[i - 1] = Mathf.Sqrt(sqrDist);
                    m_fSumDistance += m_SegmentDistances[i - 1];
                }
                else
                    m_SegmentDistances[i - 1] = 0;
            }
        }
        /// <summary>
        /// Returns the distance of control point _idx as the sum of the first _idx segment lengths,
        /// or -1 outside 0..NumPoints-1. Example: segments 2 and 3 give 5 for index 2.
        /// </summary>
        public float GetDistOfCtrlPoint(int _idx)
        {
            float curDist = 0;
            // Points[0] Dist = 0
            if (_idx < 0 || _idx > m_SegmentDistances.Length)
                return -1;
            for (int i = 0; i < _idx; ++i)
                curDist += m_SegmentDistances[i];
            return curDist;
        }

        private Vector3[] FetchChilds()
        {
            // Collects the world positions of direct children in hierarchy order, and an empty
            // array outside the editor. Children are grounded first when an enabled
            // CObjectToGround sits on this object.
            if (!Application.isEditor)
                return new Vector3[0];
            // Test object at ground?
            CObjectToGround childOnGround = GetComponent<CObjectToGround>();
            if (childOnGround != null)
            {
                if (!childOnGround.isActiveAndEnabled)
                    childOnGround = null;
            }

            System.Collections.Generic.List<Vector3> pointToStore = new System.Collections.Generic.List<Vector3>();
            Vector3 newPos = Vector3.zero;
            bool anyInActive = false;
            foreach (Transform child in transform)
            {
                newPos = child.position;
                if (childOnGround != null && childOnGround.ProcessHitTest(child.position, out newPos))
                {
                    // With ApplyLiveFromChilds on, a grounded but inactive child is not moved. It
                    // sets anyInActive, which never resets, so that child and every later child
                    // are left out of the list.
                    if (!ApplyLiveFromChilds || (ApplyLiveFromChilds && child.gameObject.activeSelf))
                        child.position = newPos;
                    else
                        anyInActive = true;
                }

                if (!anyInActive)
                    pointToStore.Add(newPos);
            }

            return pointToStore.ToArray();
        }
        public bool HasChilds
        {
            get
            {
                if (!Application.isEditor)
                    return false;

                // This calls FetchChilds, which can move children onto the ground as a side effect
                // of reading the property.
                return FetchChilds().Length != 0;
            }
        }

        // Set Points from Childs
        public void FromChilds()
        {
            // Only in edit mode outside play. The Points setter runs, so fewer than two children
            // logs an error and keeps the old points.
            if (!Application.isEditor || Application.isPlaying)
                return;

            Points = FetchChilds();
        }

        /// <summary>
        /// Not serialized, so these flags return to false whenever the object is reloaded.
        /// </summary>
        [System.NonSerialized]
        public bool ApplyLiveFromChilds = false;
        [System.NonSerialized]
        public bool AdjustFromHandles = false;

        // Set Childs from Points
        public void ToChilds()
        {
            // Adds one new child per point, named SPLINE_ plus a five-digit 1-based index (index 2
            // becomes SPLINE_00003). Existing children are kept.
            if (!Application.isEditor || Application.isPlaying)
                return;
            for (int i = 0; i < m_Points.Length; ++i)
            {
                GameObject insanceNew = new GameObject();
                // Attach Object to spline
                insanceNew.transform.parent = transform;
                insanceNew.transform.position = m_Points[i];
                insanceNew.name = "SPLINE_" + (i + 1).ToString("D5");
            }
        }


        //--------------------------------------------------------------------------
        // Runtime Fields

        [SerializeField]
        private float m_fSumDistance;
        /// <summary>
        /// Holds NumPoints - 1 lengths; it is serialized alongside m_Points so distance queries
        /// work after load without SetupDistances running.
        /// </summary>
        [SerializeField]
        private float[] m_SegmentDistances = new float[0];
        [SerializeField]
        protected Vector3[] m_Points = new Vector3[0];
        /// <summary>
        /// Treats the points as a loop. GetCtrlPoint wraps with period NumPoints - 1, so the last
        /// point stands for the same spot as the first.
        /// </summary>
        public bool m_bIsCircleSpline = false;


        //--------------------------------------------------------------------------
        // Runtime spline calculation

        public int NumPoints
        {
            get
            {
                return m_Points.Length;
            }
        }

        public Vector3 GetPoint(float t)
        {
            // t in [0,1] is split evenly over NumPoints - 1 sections whatever their lengths.
            // Example: 5 points and t = 0.6 give currPt = floor(2.4) = 2 and u = 0.4. At t = 1,
            // currPt clamps to 3 with u = 1, which yields the last point.
            int numSections = m_Points.Length - 1;
            int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
            float u = t * numSections - currPt;
            Vector3 a = GetCtrlPoint(currPt - 1);
            Vector3 b = GetCtrlPoint(currPt + 0);
            Vector3 c = GetCtrlPoint(currPt + 1);
            Vector3 d = GetCtrlPoint(currPt + 2);

            // Uniform Catmull-Rom form: it yields b at u = 0 and c at u = 1, with neighbours a and
            // d shaping the tangents.
            return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
                            + (2f * a - 5f * b + 4f * c - d) * (u * u)
                            + (-a + c) * u
                            + 2f * b);
        }
        public Vector3 GetVelocity(float t)
        {
            int numSections = m_Points.Length - 1;
            int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
            float u = t * numSections - currPt;
            Vector3 a = GetCtrlPoint(currPt - 1);
            Vector3 b = GetCtrlPoint(currPt + 0);
            Vector3 c = GetCtrlPoint(currPt + 1);
            Vector3 d = GetCtrlPoint(currPt + 2);

            // Derivative of GetPoint's polynomial with respect to u, the local section parameter.
            return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u)
                    + (2f * a - 5f * b + 4f * c - d) * u
                    + 0.5f * c - 0.5f * a;
        }
        public Vector3 GetDirection(float t)
        {
            Vector3 vel = GetVelocity(t);
            // A zero velocity, as with repeated control points, falls back to Vector3.forward
            // instead of normalizing a zero vector.
            if (vel.magnitude == 0)
                return Vector3.forward;
            vel.Normalize();
            return vel;
        }

        public void GetPosDir(float t, out Vector3 _point, out Vector3 _dir)
        {
            _point = GetPoint(t);
            _dir = GetDirection(t);
        }
        public void GetPosDirByDistance(float dist, out Vector3 _point, out Vector3 _dir)
        {
            float newT = CalcSegmentTimeByDistance(dist);
            GetPosDir(newT, out _point, out _dir);
        }

        public float CalcSegmentTimeByDistance(float dist)
        {
            // Distances outside [0, Distance] clamp to the ends; there is no wrapping here, even
            // for circle splines.
            if (dist <= 0)
                return 0;
            if (dist >= Distance)
                return 1f;

            float accDist = 0;
            int startIdx = -1;
            // Search start Segment
            for (int i = 0; i < m_SegmentDistances.Length && startIdx < 0; ++i)
            {
                // Finds the first segment whose running end passes dist. Example: segments 2 and 6
                // with dist 5 give startIdx 1, alpha (5 - 2) / 6 = 0.5 and t = (1 + 0.5) / 2 =
                // 0.75.
                if (accDist + m_SegmentDistances[i] > dist)
                {
                    startIdx = i;
                }
                else
                    accDist += m_SegmentDistances[i];
            }

            // How much position inside this Segment
            float alpha = (dist - accDist) / m_SegmentDistances[startIdx];

            // Return new Time index
            return (1f / (m_Points.Length - 1) * (startIdx + alpha));
        }

        public Vector3 GetPointByDistance(float dist)
        {
            float newT = CalcSegmentTimeByDistance(dist);
            Vector3 retVector = GetPoint(newT);
            return retVector;
        }
        public Vector3 GetVelocityByDistance(float dist)
        {
            float newT = CalcSegmentTimeByDistance(dist);
            Vector3 retVector = GetVelocity(newT);
            return retVector;
        }
        public Vector3 GetDirectionByDistance(float dist)
        {
            float newT = CalcSegmentTimeByDistance(dist);
            Vector3 retVector = GetDirection(newT);
            return retVector;
        }

        private Vector3 GetCtrlPoint(int _index)
        {
            // Open splines clamp out-of-range indices to the end points, so the curve passes
            // through the first and last points. Circle splines wrap by NumPoints - 1; with 5
            // points, index -1 becomes 3 and index 5 becomes 1.
            if (NumPoints <= 0)
                return Vector3.zero;


            if (m_bIsCircleSpline)
            {
                for (; _index < 0; _index += (NumPoints - 1));
                for (; _index >= NumPoints; _index -= (NumPoints - 1));
                return m_Points[_index];
            }

            int useIdx = Mathf.Clamp(_index, 0, NumPoints - 1);

            // Return Point
            return m_Points[useIdx];
        }
        public int GetNxtCtrlPointIdxByDistance(float _fDist)
        {
            // Returns the index of the control point ending the segment that contains the
            // distance. Example: segments 2, 3 and 4 with distance 3 give segment 1 and return 2.
            if (NumPoints <= 0)
                return -1;

            float dist = _fDist;

            // Clamp value
            if (!m_bIsCircleSpline)
            {
                if (dist < 0)
                    return 0;
                // Open splines clamp to the first or last index; circle splines instead wrap the
                // distance into range below.
                if (dist >= Distance)
                    return NumPoints - 1;
            }

            // Calculate always in [0,Distance] but also negative!
            while (dist < 0)
                dist += Distance;
            while (dist > Distance)
                dist -= Distance;


            float accDist = 0;
            int startIdx = -1;
            // Search start Segment
            for (int i = 0; i < m_SegmentDistances.Length && startIdx < 0; ++i)
            {
                if (accDist + m_SegmentDistances[i] > dist)
                {
                    startIdx = i;
                }
                else
                    accDist += m_SegmentDistances[i];
            }

            // +1 and again Clamp
            int useIdx = startIdx + 1;
            // On a loop, index NumPoints - 1 is the same spot as 0, so it wraps back to the start.
            if (m_bIsCircleSpline && useIdx >= NumPoints - 1)
                useIdx -= (NumPoints - 1);

            // Return Point
            return useIdx;
        }
        public int GetPrevCtrlPointIdxByDistance(float _fDist)
        {
            // Returns the index of the control point starting the segment that contains the
            // distance.
            if (NumPoints <= 0)
                return -1;

            float dist = _fDist;

            // Clamp value
            if (!m_bIsCircleSpline)
            {
                if (dist < 0)
                    return 0;
                if (dist >= Distance)
                    return NumPoints - 1;
            }

            // Calculate always in [0,Distance] but also negative!
            while (dist < 0)
                dist += Distance;
            while (dist > Distance)
                dist -= Distance;


            float accDist = 0;
            int startIdx = -1;
            // Search start Segment
            for (int i = 0; i < m_SegmentDistances.Length && startIdx < 0; ++i)
            {
                if (accDist + m_SegmentDistances[i] > dist)
                {
                    startIdx = i;
                }
                else
                    accDist += m_SegmentDistances[i];
            }


            int useIdx = startIdx;
            if (useIdx >= NumPoints - 1)
                useIdx -= (NumPoints - 1);

            // Return Point
            return useIdx;
        }
        // Update Method
        public void Update()
        {
            UpdateLiveFromChilds();
        }

        public void UpdateLiveFromChilds()
        {
            // Runs each editor frame through Update, including edit mode. Fewer than two collected
            // points are skipped here, so the Points setter does not log an error.
            if (!Application.isEditor)
                return;

            if (ApplyLiveFromChilds)
            {
                Vector3[] fromChilds = FetchChilds();
                if (fromChilds.Length < 2)
                    return;

                Points = fromChilds;
            }
        }

        public Vector3 GetControlPoint(int _idx)
        {
            // Returns Vector3.zero while playing or outside the editor; GetRuntimeControlPoint
            // reads without that gate.
            if (!Application.isEditor || Application.isPlaying)
                return Vector3.zero;
            return m_Points[_idx];
        }
        public Vector3 GetRuntimeControlPoint(int _idx)
        {
            return m_Points[_idx];
        }

        public void AdjustControlPoint(int _idx, Vector3 vNewPos)
        {
            // Edit-mode only. _idx must lie within m_Points, and the cached distances are rebuilt
            // after the write.
            if (!Application.isEditor || Application.isPlaying)
                return;
            m_Points[_idx] = vNewPos;
            SetupDistances();
        }
    
        public float CalcDistanceOffset ( float _fDist, float _fDistOffset )
        {
            // Circle splines wrap the sum into [0, Distance] before the final clamp. Example:
            // Distance 10, 8 + 5 gives 3 on a loop and 10 on an open spline.
            float offsetDistance = _fDist + _fDistOffset;

            if (m_bIsCircleSpline)
            {
                for (; offsetDistance < 0; offsetDistance += Distance);
                for (; offsetDistance > Distance; offsetDistance -= Distance);
            }    

            offsetDistance = Mathf.Clamp(offsetDistance, 0, Distance);

            return offsetDistance;
        }
    }
}
