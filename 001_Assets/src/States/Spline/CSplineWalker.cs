/*
 * Moves its transform along a CSplineObject at Speed distance units per second, keeping its
 * progress as a distance. Each Update advances the progress, handles the end per SplineWalkerMode,
 * places the transform with GetPointByDistance, and, if lookForward is set, turns it toward
 * GetDirectionByDistance, smoothed by LookLerpFactor. Setting Spline, or Awake with a serialized
 * spline, warps to the start. Awake sets AllowUpdate to false, so movement stays off until
 * something enables it. LastProgress and CurProgress form the previous/current pair that
 * CSplineTrigger checks take.
 */
using System;
using UnityEngine;

namespace Dralavia.Spline
{
    // Unity Script Wrapper for Spline with Mover
    // Only for Calculation!
    public class CSplineWalker : MonoBehaviour
    {
        public float CurNormalizedProgress
        {
            get
            {
                if (spline == null)
                    return 0;

                // Progress divided by the spline's total distance, giving 0..1 along the spline.
                return (progress / spline.Distance);
            }
        }
        public float CurProgress
        {
            get
            {
                return progress;
            }
        }          

        public float LastProgress
        {
            get
            {
                return lastProgress;
            }
        }

        public CSplineObject CurSpline
        {
            get
            {
                return spline;
            }
        }

        public float LookLerpFactor = 1.0f;

        private Vector3 vCurLookDir = Vector3.zero;

        private void Awake()
        {
            AllowUpdate = false;
            // Tries to initialize Object
            TryInitSpline();
        }
        public CSplineObject Spline
        {
            get
            {
                return spline;
            }
            set
            {
                // Reassigning the same spline does not reset the progress.
                if (spline != value)
                {
                    spline = value;
                    TryInitSpline();
                }
            }
        }
        private void TryInitSpline()
        {
            if (spline != null)
            {
                WarpToProgress(0);
            }
        }
        public float GetSpeed()
        {
            return Speed;
        }
        public virtual void SetSpeed(float _fValue)
        {
            Speed = _fValue;
        }
        protected virtual void Update()
        {
            // Update Rigidbody Position
            if (spline == null || !AllowUpdate || Paused)
                return;
            // Saved before advancing, so triggers can test the step just taken.
            lastProgress = progress;
            progress += Time.deltaTime * Speed;

            // Once stops at the end. Loop subtracts one lap: with Distance 10, progress 10.4
            // becomes 0.4. Negative speeds are not wrapped here, and distances below zero map to
            // the start in CalcSegmentTimeByDistance.
            if (progress > spline.Distance)
            {
                switch (mode)
                {
                    case SplineWalkerMode.Once:
                        progress = spline.Distance;
                        break;
                    case SplineWalkerMode.Loop:
                        progress -= spline.Distance;
                        break;
                }
            }

            // Simulate Part
            Vector3 newPos = spline.GetPointByDistance(progress);

            transform.position = newPos;

            //--------------------------------------------------------------
            // Look At -> Care 
            if (lookForward)
                UpdateLookAt(spline.GetDirectionByDistance(progress));


        }

        private void UpdateLookAt(Vector3 vNewDirection)
        {
            // 0 freezes the heading, 1 snaps to the new direction, and values in between move part
            // way each frame. Example: 0.5 closes half the remaining gap per frame, so the turn
            // rate depends on frame rate.
            float fLerp = Mathf.Clamp01(LookLerpFactor);
            if (fLerp <= 0)
                return;

            if (fLerp >= 1)
                vCurLookDir = vNewDirection;
            else
                vCurLookDir = Vector3.Lerp(vCurLookDir, vNewDirection, fLerp);

            transform.LookAt(transform.position + vCurLookDir);

        }
        public void WarpToProgress(float fProgress)
        {
            if (spline == null)
                return;
            // Simulate Part
            fProgress = Mathf.Clamp(fProgress, 0, spline.Distance);

            // Setting both values equal means the next trigger check sees no crossing for the
            // jump.
            lastProgress = fProgress;
            progress = fProgress;

            Vector3 newPos = spline.GetPointByDistance(progress);

            transform.position = newPos;

            //--------------------------------------------------------------
            // Look At -> Care 
            if (lookForward)
            {
                // A warp snaps the heading instead of smoothing it.
                vCurLookDir = spline.GetDirectionByDistance(progress);
                transform.LookAt(transform.position + vCurLookDir);
            }
        }
        public void WarpToProgressNormalized(float fProgress)
        {
            if (spline == null)
                return;

            // Simulate Part
            fProgress = Mathf.Clamp(fProgress * spline.Distance, 0, spline.Distance);

            lastProgress = fProgress;
            progress = fProgress;

            Vector3 newPos = spline.GetPointByDistance(progress);

            transform.position = newPos;

            //--------------------------------------------------------------
            // Look At -> Care 
            if (lookForward)
            {
                vCurLookDir = spline.GetDirectionByDistance(progress);
                transform.LookAt(transform.position + vCurLookDir);
            }
        }

        [SerializeField]
        private CSplineObject spline;

        /// <summary>
        /// Reset to false in Awake; Update moves nothing until it is set.
        /// </summary>
        public bool AllowUpdate;
        public bool Paused;
        [SerializeField]
        protected float Speed;
        public bool lookForward;
        public SplineWalkerMode mode;

        // distance or time!
        private float lastProgress = 0.0f;
        /// <summary>
        /// Measured in distance units along the spline, within [0, Distance] after each Update in
        /// Once or Loop mode with positive speed.
        /// </summary>
        private float progress = 0.0f;
    }
}
