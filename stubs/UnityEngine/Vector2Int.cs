// Stand-in for UnityEngine.Vector2Int (Unity engine): integer 2D vector.
using System;
namespace UnityEngine
{
	[Serializable]
	public struct Vector2Int : IEquatable<Vector2Int>
	{
		public int x, y;
		public Vector2Int(int x, int y) { this.x = x; this.y = y; }
		public static Vector2Int one => new Vector2Int(1, 1);
		public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
		public bool Equals(Vector2Int o) => this == o;
		public override bool Equals(object o) => o is Vector2Int v && this == v;
		/// <summary>
		/// HashCode.Combine here, so hash values differ from Unity's.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => "(" + x + ", " + y + ")";
	}
}
