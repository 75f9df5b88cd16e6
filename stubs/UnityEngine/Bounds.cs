// Stand-in for UnityEngine.Bounds (Unity engine): real axis-aligned bounding box.
using System;
namespace UnityEngine
{
	/// <summary>
	/// Unity's Bounds also offers Contains, Intersects, Expand, ClosestPoint and SqrDistance, but
	/// this stub has only the members shown.
	/// </summary>
	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 m_Center, m_Extents;
		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 mn, Vector3 mx) { m_Extents = (mx - mn) * 0.5f; m_Center = mn + m_Extents; }
		public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public bool IntersectRay(Ray ray, out float distance)
		{
			// slab test
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < a[i] || o[i] > b[i]) { distance = 0f; return false; } continue; }
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { distance = 0f; return false; }
			}
			if (tmax < 0f) { distance = 0f; return false; }
			distance = Math.Max(tmin, 0f);
			return true;
		}
		public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
		public static bool operator !=(Bounds a, Bounds b) => !(a == b);
		public bool Equals(Bounds o) => m_Center.Equals(o.m_Center) && m_Extents.Equals(o.m_Extents);
		public override bool Equals(object o) => o is Bounds b && Equals(b);
		public override int GetHashCode() => HashCode.Combine(m_Center, m_Extents);
		public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
	}
}
