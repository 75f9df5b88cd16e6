// Stand-in for UnityEngine.Physics (Unity engine): ray queries against the active colliders' bounds (slab test); no simulation.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
			// Hits come back sorted nearest first here. Unity's RaycastAll and RaycastNonAlloc
			// give no defined order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			int n = Math.Min(hits.Length, results.Length);
			Array.Copy(hits, results, n);
			return n;
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
			=> Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
	}
}
