/*
 * Snaps a GameObject onto the ground below it. It finds the ground either with a Unity physics
 * linecast or by ray-testing every triangle of an assigned ground mesh in world space. Update also
 * runs in edit mode and passes the current position to ProcessHitTest. ProcessHitTest hands off to
 * PhysicsHitTest when UsePhysicsRay is set; otherwise it tests the mesh through Intersect. Both
 * paths lift the hit point by OffsetDist. CSplineObject calls ProcessHitTest to ground its child
 * markers, and OnDrawGizmos draws the ground mesh wireframe and normals for inspection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavia.Spline
{
    [ExecuteInEditMode()]
    public class CObjectToGround : MonoBehaviour
    {
        public void Update()
        {
            // Skip Update from inside editor
            if (Application.isEditor)
            {
                // In the editor, an object that also carries a CSplineObject is not snapped
                // itself; the spline grounds its children through FetchChilds instead.
                if (GetComponent<CSplineObject>() != null)
                    return;
            }

            Vector3 hitPos = Vector3.zero;
            // The position is written only on a hit, so an object with no ground found stays where
            // it is.
            if (ProcessHitTest(transform.position, out hitPos))
                transform.position = hitPos;
        }

        public bool PhysicsHitTest(Vector3 position, out Vector3 retHitTest)
        {
            // Casts a segment from one unit above to one unit below the position, so ground more
            // than one unit away in either direction is not found.
            retHitTest = Vector3.zero;

            if (!DoHitTest)
                return false;

            RaycastHit hit;
            Vector3 start = position;
            Vector3 up = Vector3.up;
            Vector3 down = -Vector3.up;
            // Layer mask covering every layer except layer 10.
            int mask = ~(1 << 10);
            if (Physics.Linecast(start + up, start + down, out hit, mask))
            {
                retHitTest = hit.point + (Vector3.up * OffsetDist);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Mesh path: casts a downward ray starting one unit above the position against every
        /// triangle and keeps the nearest hit. Cost grows with the triangle count, and it runs on
        /// every Update.
        /// </summary>
        public bool ProcessHitTest(Vector3 position, out Vector3 retHitPos)
        {
            if (UsePhysicsRay)
                return PhysicsHitTest(position, out retHitPos);

            retHitPos = Vector3.zero;

            if (GroundMesh == null || !DoHitTest)
                return false;

            var ground_triangles = GroundMesh.sharedMesh.triangles;
            var ground_points = GroundMesh.sharedMesh.vertices;

            if (ground_triangles.Length == 0 || ground_points.Length == 0)
                return false;


            // Each hit is stored with xyz as the hit point and w as the ray distance rf, so the
            // nearest hit can later be picked by w alone.
            List<Vector4> testedHitPoints = new List<Vector4>();
            // Temp needed vectors
            Vector3[] groundTrianglePoints = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };
            // test all triangles!
            for (int i = 0; i < ground_triangles.Length / 3; ++i)
            {
                for (int p = 0; p < 3; ++p)
                    groundTrianglePoints[p] = GroundMesh.gameObject.transform.TransformPoint(ground_points[ground_triangles[(i * 3) + p]]);

                // The ray has no far limit, so ground any depth below counts. Surfaces more than
                // one unit above the position lie behind the origin, and Intersect rejects them.
                Ray r = new Ray(position + Vector3.up, -Vector3.up);
                float rf = 0;
                float u = 0, v = 0;
                if (Intersect(r, groundTrianglePoints[0], groundTrianglePoints[1], groundTrianglePoints[2], out rf, out u, out v))
                {
                    Vector3 hitPoint = r.GetPoint(rf);
                    testedHitPoints.Add(new Vector4(hitPoint.x, hitPoint.y, hitPoint.z, rf));
                }
            }

            // test hit points
            if (testedHitPoints.Count > 0)
            {
                // Get closest one
                int nearest = 0;
                for (int i = 1; i < testedHitPoints.Count; ++i)
                {
                    // The smallest w is the first surface under the ray origin. Example: hits at
                    // rf 0.8 and 3.2 pick the first, at y = position.y + 1 - 0.8.
                    if (testedHitPoints[i].w < testedHitPoints[nearest].w)
                        nearest = i;
                }

                // The implicit Vector4 to Vector3 conversion drops the distance stored in w.
                Vector3 resultHlitPoint = testedHitPoints[nearest];
                resultHlitPoint += Vector3.up * OffsetDist;
                retHitPos = resultHlitPoint;
                return true;
            }
            return false;
        }
        public void OnDrawGizmos()
        {
            // Draws the three edges of every triangle, plus a unit-length line from each
            // triangle's centroid along its summed, normalized vertex normals when DrawNormals is
            // set.
            if (GroundMesh == null || !DrawMesh)
                return;

            var ground_triangles = GroundMesh.sharedMesh.triangles;
            var ground_points = GroundMesh.sharedMesh.vertices;
            var ground_normals = GroundMesh.sharedMesh.normals;

            if (ground_triangles.Length == 0 || ground_points.Length == 0)
                return;

            Vector3 triMid = Vector3.zero;
            // Slots 0 to 2 hold the triangle's world corners; slot 3 accumulates the three vertex
            // normals.
            Vector3[] groundTrianglePointsWN = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
            for (int i = 0; i < ground_triangles.Length / 3; ++i)
            {
                for (int p = 0; p < 3; ++p)
                {
                    groundTrianglePointsWN[p] = GroundMesh.gameObject.transform.TransformPoint(ground_points[ground_triangles[(i * 3) + p]]);

                    if (p == 0)
                    {
                        triMid = groundTrianglePointsWN[p];
                        groundTrianglePointsWN[3] = ground_normals[ground_triangles[(i * 3) + p]];
                    }
                    else
                    {
                        triMid += groundTrianglePointsWN[p];
                        groundTrianglePointsWN[3] += ground_normals[ground_triangles[(i * 3) + p]];
                    }
                }

                Gizmos.DrawLine(groundTrianglePointsWN[0], groundTrianglePointsWN[1]);
                Gizmos.DrawLine(groundTrianglePointsWN[0], groundTrianglePointsWN[2]);
                Gizmos.DrawLine(groundTrianglePointsWN[1], groundTrianglePointsWN[2]);

                // The corner sum divided by 3 gives the centroid where the normal line starts.
                triMid /= 3;
                groundTrianglePointsWN[3].Normalize();
                if (DrawNormals)
                    Gizmos.DrawLine(triMid, triMid + groundTrianglePointsWN[3]);
            }
        }

        // Möller-Trumbore intersection mit pfDist als float
        public bool Intersect(Ray ray, Vector3 v0, Vector3 v1, Vector3 v2, out float pfDist, out float pfU, out float pfV)
        {
            // Möller-Trumbore test: returns the distance t along the ray and the barycentric
            // coordinates u and v of the hit.
            pfDist = pfU = pfV = 0f;
            Vector3 va = v1 - v0;
            Vector3 vb = v2 - v0;
            Vector3 pvec = Vector3.Cross(ray.direction, vb);
            // A det near zero means the ray is parallel to the triangle plane. Only the tiny band
            // around zero is rejected, so negative det values pass and triangles of either winding
            // are hit.
            float det = Vector3.Dot(va, pvec);

            // cull test
            if (det > -1e-45f && det < float.Epsilon)
                return false;

            float invDet = 1f / det;
            Vector3 tvec = ray.origin - v0;
            // The hit is inside the triangle only if u and v are each in [0,1] and u + v <= 1.
            float fU = Vector3.Dot(tvec, pvec) * invDet;
            if (fU < 0.0f || fU > 1.0f)
                return false;

            Vector3 qvec = Vector3.Cross(tvec, va);
            float fV = Vector3.Dot(ray.direction, qvec) * invDet;
            if (fV < 0.0f || fU + fV > 1.0f)
                return false;

            // Ray direction -Vector3.up has unit length, so fDist is in world units. A negative
            // value means the triangle lies behind the ray origin.
            float fDist = Vector3.Dot(vb, qvec) * invDet;
            if (fDist < 0f)
                return false;

            pfDist = fDist;
            pfU = fU;
            pfV = fV;
            return true;
        }
        /// <summary>
        /// Selects the linecast path in ProcessHitTest instead of the mesh triangle test.
        /// </summary>
        public bool UsePhysicsRay = false;

        public MeshFilter GroundMesh;
        public bool DoHitTest = true;
        public bool DrawMesh = false;
        public bool DrawNormals = false;
        /// <summary>
        /// Height added to every returned hit point, in world units.
        /// </summary>
        public float OffsetDist = 0.1f;
    }
}
