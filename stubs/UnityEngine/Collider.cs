// Stand-in for UnityEngine.Collider (Unity engine): a world-space box (its bounds) that rays are tested against; no physics engine.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
		public Bounds bounds
		{
			get
			{
				Bounds l = LocalBounds;
				Bounds w = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
				Vector3 e = l.extents;
				for (int i = 0; i < 8; i++) w.Encapsulate(transform.TransformPoint(l.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return w;
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			if (!enabled || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
			// The normal comes from the box face nearest the hit point whatever the shape, while
			// Unity uses the real surface.
			Vector3 p = ray.GetPoint(d), rel = p - b.center, n = Vector3.zero;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float gap = Mathf.Abs(b.extents[i] - Mathf.Abs(rel[i]));
				if (gap < best) { best = gap; n = Vector3.zero; n[i] = rel[i] >= 0f ? 1f : -1f; }
			}
			hitInfo = new RaycastHit { point = p, normal = n, distance = d, collider = this };
			return true;
		}
	}
}
