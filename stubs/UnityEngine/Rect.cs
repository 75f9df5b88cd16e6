// Stand-in for UnityEngine.Rect (Unity engine): real 2D rectangle.
using System;
namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static Rect zero => new Rect(0, 0, 0, 0);
		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		/// <summary>
		/// With a negative width this stub gives the smaller edge for xMin and the larger for xMax.
		/// Unity returns x for xMin and x + width for xMax.
		/// </summary>
		public float xMin { get { return Math.Min(x, x + width); } set { float m = xMax; x = value; width = m - x; } }
		public float yMin { get { return Math.Min(y, y + height); } set { float m = yMax; y = value; height = m - y; } }
		public float xMax { get { return Math.Max(x, x + width); } set { width = value - x; } }
		public float yMax { get { return Math.Max(y, y + height); } set { height = value - y; } }
		/// <summary>
		/// As a result, a rect with negative size still contains points here, while Unity's
		/// one-argument Contains finds none.
		/// </summary>
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public bool Equals(Rect o) => this == o;
		public override bool Equals(object o) => o is Rect r && this == r;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}
}
