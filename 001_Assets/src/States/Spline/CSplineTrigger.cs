/*
 * Marks a range along a CSplineObject in distance units and answers whether a mover stepping from
 * one distance to another enters it, and how far through the range it is. The range is either
 * fStartDist to fEndDist or, in single-point mode, a window around fStartDist widened by one
 * vAnimOffsets entry (x before, y after). CalcTriggerValues produces the (start, end) pair that
 * CheckEnterTrigger and CheckTriggerElapsedFactor both use. A trigger answers only for the spline
 * it is bound to, and virtual members let subclasses change the answers.
 */
using UnityEngine;

namespace Dralavia.Spline {
    public class CSplineTrigger : MonoBehaviour
    {
        // Reference Spline for External From Runtime
        public CSplineObject spline;

        // Next Position
        public Vector2[] vAnimOffsets = new Vector2[0];
        // Speed Dependency
        public int iUseOffsetIdx = -1;

        /// <summary>
        /// Switches to window mode around fStartDist; fEndDist is then ignored by
        /// CalcTriggerValues.
        /// </summary>
        public bool bSinglePointTrigger = false;
        /// <summary>
        /// Same units as CSplineObject.Distance, i.e. summed chord lengths between control points.
        /// </summary>
        public float fStartDist = 0.0f;
        public float fEndDist = 0.0f;


        //--------------------------------------------------------------------------
        // EDITOR_ONLY

        // Editor Only Functions
        public virtual void Awake()
        {
        }


        private void Update()
        {
        }


        public Vector3 StartPos
        {
            get
            {
                if (spline == null)
                    return Vector3.zero;

                return spline.GetPointByDistance(fStartDist);
            }
        }

        public Vector3 EndPos
        {
            get
            {
                if (spline == null)
                    return Vector3.zero;

                return spline.GetPointByDistance(fEndDist);
            }
        }
        //--------------------------------------------------------------------------
        // Runtime Stuff

        public Vector3 GetOffsetStartPos(int idx)
        {
            // Each offset getter returns zero unless a spline is set, single-point mode is on and
            // idx indexes vAnimOffsets.
            if ((spline == null) || idx < 0 || idx >= vAnimOffsets.Length || !bSinglePointTrigger)
                return Vector3.zero;

            return spline.GetPointByDistance(GetOffsetStartDistance (idx));
        }

        public Vector3 GetOffsetEndPos(int idx)
        {
            if ((spline == null) || idx < 0 || idx >= vAnimOffsets.Length || !bSinglePointTrigger)
                return Vector3.zero;

            return spline.GetPointByDistance(GetOffsetEndDistance (idx));
        }
        public float GetOffsetStartDistance(int idx)
        {
            if ((spline == null) || idx < 0 || idx >= vAnimOffsets.Length || !bSinglePointTrigger)
                return 0.0f;

            // Example: fStartDist 10 with offset (2,3) gives a start of 8 and an end of 13.
            return fStartDist - vAnimOffsets[idx].x;
        }

        public float GetOffsetEndDistance(int idx)
        {
            if ((spline == null) || idx < 0 || idx >= vAnimOffsets.Length || !bSinglePointTrigger)
                return 0.0f;

            // The end is measured from fStartDist, not fEndDist.
            return fStartDist + vAnimOffsets[idx].y;
        }

        public void ClampTriggerPositions()
        {
            if (spline != null)
            {
                // Keeps both distances within [0, Distance] of the bound spline.
                fStartDist = Mathf.Clamp(fStartDist, 0, spline.Distance);
                fEndDist = Mathf.Clamp(fEndDist, 0, spline.Distance);
            }
        }

        protected virtual Vector2 CalcTriggerValues()
        {
            if (bSinglePointTrigger) {
                if(vAnimOffsets.Length == 0)
                    return new Vector2(fStartDist, fStartDist);

                // Clamping means the default iUseOffsetIdx of -1 uses offset 0.
                int idx = Mathf.Clamp (iUseOffsetIdx, 0, vAnimOffsets.Length - 1);
                return new Vector2(fStartDist - vAnimOffsets[idx].x, fStartDist + vAnimOffsets[idx].y);
            }
            else
                return new Vector2(fStartDist, fEndDist);
        }
        
        public bool CheckEnterTrigger(CSplineObject curSpline, float fLastDist, float fCurDist, out float fTriggerStart)
        {
            // Fires when the step from fLastDist to fCurDist crosses the start upward; moving
            // backward never fires. For a proper range it must also land before the end, so a step
            // over the whole range is missed. Example: range 5..8, step 4 to 6 fires with start 5;
            // step 4 to 9 does not.
            fTriggerStart = 0.0f;
            // Wrong Spline?
            if (curSpline == null || curSpline != spline || !gameObject.activeInHierarchy)
                return false;

            Vector2 v = CalcTriggerValues();

            if ((v.y > v.x) && !bSinglePointTrigger) {
                // Check inside
                if (fLastDist < v.x && fCurDist >= v.x && fCurDist < v.y)
                {
                    fTriggerStart = v.x;
                    return true;
                }
            }
            else
            {
                // Check only enter
                if (fLastDist < v.x && fCurDist >= v.x)
                {
                    fTriggerStart = v.x;
                    return true;
                }
            }

            return false;
        }

        public float CheckTriggerElapsedFactor(CSplineObject curSpline, float fCurDist)
        {
            // Special Trigger that not need Relative stuff
            if (bSinglePointTrigger && vAnimOffsets.Length == 0)
                return 1.0f;

            // -1 signals a wrong spline or an inactive trigger, apart from 0..1 progress.
            if (curSpline == null || curSpline != spline || !gameObject.activeInHierarchy)
                return -1.0f;

            Vector2 v = CalcTriggerValues();

            // before trigger
            if (fCurDist <= v.x)
                return 0.0f;
            // after trigger
            if (fCurDist >= v.y)
                return 1.0f;

            // Calculate Interplation Factor
            return (fCurDist - v.x) / (v.y - v.x);
        }

        public virtual bool IsBlockSpeedAreal(CSplineObject curSpline, float fLastDist, float fCurDist)
        {
            // The base trigger never blocks speed; subclasses can override this.
            return false;
        }

        public virtual bool CheckIsEnterActionAreal(CSplineObject curSpline, float fLastDist, float fCurDist, out float fTriggerStart)
        {
            // Subclasses can override this to change when an action starts; the base uses the
            // plain entry test.
            return CheckEnterTrigger(curSpline, fLastDist, fCurDist, out fTriggerStart);
        }
    }
}
