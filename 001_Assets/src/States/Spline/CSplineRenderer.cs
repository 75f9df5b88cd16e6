/*
 * Draws a CSplineObject in the scene view with gizmos. It draws a start marker, then the curve
 * sampled at fixed t steps (or straight lines between the points when Steps <= 0), optional
 * control point cubes, and a yellow cube on the spline nearest a test object. It uses its own
 * object's CSplineObject unless ExternalSpline is set.
 */
using UnityEngine;

namespace Dralavia.Spline {
    public class CSplineRenderer : MonoBehaviour
    {
        public CSplineObject ExternalSpline;
        // For Testing
        public GameObject nearastPointTest;
        /// <summary>
        /// Increment of t between samples; 0.01 draws about 100 line pieces, and every sample calls
        /// GetPoint.
        /// </summary>
        public float Steps = 0.01f; // hard performance depending value!!
        public Color RenderColor = Color.blue;
        public bool ShowCtrlPoints = false;

        public void Update()
        {

        }

        public void OnDrawGizmos()
        {
            if (!isActiveAndEnabled)
                return;

            CSplineObject obj = GetComponent<CSplineObject>();
            if (ExternalSpline != null)
                obj = ExternalSpline;

            if (obj == null)
                return;

            Color oldCol = Gizmos.color;
            Gizmos.color = RenderColor;

            Vector3 pos;
            Vector3 dir;
            obj.GetPosDir(0, out pos, out dir);

            // Builds two 7-unit lines from the start point out of the start direction and world
            // up, marking where the spline begins and its heading.
            Vector3 up = Vector3.Cross(dir, -Vector3.up).normalized;
            Vector3 newDir = (dir + up).normalized;
            Vector3 oldDir = Vector3.Cross(newDir, Vector3.up).normalized;
            Gizmos.DrawLine(pos, pos - newDir * 7.0f);
            Gizmos.DrawLine(pos, pos - oldDir * 7.0f);

            // reset colors
            Gizmos.color = oldCol;

            // Steps <= 0 switches to straight lines; that check also keeps the stepping loop from
            // never ending.
            if (Steps <= 0)
                RenderLinearPoints(obj);
            else
                RenderSplineByStep(obj);
            RenderCtrlPoints(obj);

            if (nearastPointTest != null)
            {
                Vector3 testPos = Vector3.zero;
                // FindNearestPointOnSpline returns false for a spline without points, so no cube
                // is drawn then.
                if (obj.FindNearestPointOnSpline(nearastPointTest.transform.position, out testPos))
                {
                    Color oldCol2 = Gizmos.color;
                    Gizmos.color = Color.yellow;
                    float scale = 0.5f;
                    Gizmos.DrawCube(testPos, Vector3.one * scale);
                    Gizmos.color = oldCol2;
                }
            }
        }

        private void RenderCtrlPoints(CSplineObject _obj)
        {
            if (!ShowCtrlPoints)
                return;

            Color oldCol = Gizmos.color;
            Gizmos.color = RenderColor;

            // Inspector Mode has to deliver the current control points becaus points in array had no effect
            for (int p = 0; p < _obj.NumPoints; ++p)
            {
                float scale = 0.5f;
                // GetControlPoint returns Vector3.zero while playing, so the cubes depend on edit
                // mode.
                Vector3 pos = _obj.GetControlPoint(p);
                Gizmos.DrawCube(pos, Vector3.one * scale);
            }

            Gizmos.color = oldCol;
        }
        private void RenderLinearPoints(CSplineObject _obj)
        {
            Color oldCol = Gizmos.color;
            Gizmos.color = RenderColor;

            // Render by linear between all Points
            Vector3[] points = _obj.Points;
            Vector3 last = UnityEngine.Vector3.zero;
            for (int i = 0; i < points.Length; ++i)
            {
                Vector3 newPoint = points[i];

                // Draw Line!
                if (i != 0)
                    Gizmos.DrawLine(last, newPoint);

                last = newPoint;
            }

            Gizmos.color = oldCol;
        }

        private void RenderSplineByStep(CSplineObject _obj)
        {
            Color oldCol = Gizmos.color;
            Gizmos.color = RenderColor;

            // Draw it into Scene view
            float curStep = 0;
            bool bFirst = true;
            Vector3 lastPos = UnityEngine.Vector3.zero;
            // Samples t = 0, Steps, 2 * Steps and so on, then joins the last sample to
            // GetPoint(1). Example: Steps 0.3 draws through 0, 0.3, 0.6 and 0.9, then 1.0, so the
            // end is never cut short.
            while (curStep < 1f)
            {
                Vector3 curPos = _obj.GetPoint(curStep);

                if (bFirst)
                    bFirst = false;
                else
                    // Draw Line!
                    Gizmos.DrawLine(lastPos, curPos);

                lastPos = curPos;

                curStep += Steps;

                if (curStep >= 1f)
                {
                    // There is a way to get the last control point position directly from spline
                    curPos = _obj.GetPoint(1.0f);
                    // Draw Line!
                    Gizmos.DrawLine(lastPos, curPos);
                }
            }

            Gizmos.color = oldCol;
        }
    }
}
