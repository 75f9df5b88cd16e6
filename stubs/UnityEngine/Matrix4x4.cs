// Stand-in for UnityEngine.Matrix4x4 (Unity engine): real 4x4 matrix math (column vectors, m[row, col]).
using System;
namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
		public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = identity;
			Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
			m.m00 = cx.x; m.m10 = cx.y; m.m20 = cx.z;
			m.m01 = cy.x; m.m11 = cy.y; m.m21 = cy.z;
			m.m02 = cz.x; m.m12 = cz.y; m.m22 = cz.z;
			m.m03 = p.x; m.m13 = p.y; m.m23 = p.z;
			return m;
		}
		public Vector3 MultiplyPoint(Vector3 v)
		{
			Vector3 r = MultiplyPoint3x4(v);
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			// When w is 0 this stub returns the point undivided, unlike Unity, which always
			// divides by w and so gives infinite or NaN components.
			return w == 1f || w == 0f ? r : r / w;
		}
		public Vector3 MultiplyPoint3x4(Vector3 v) => new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + m03, m10 * v.x + m11 * v.y + m12 * v.z + m13, m20 * v.x + m21 * v.y + m22 * v.z + m23);
		public Vector3 MultiplyVector(Vector3 v) => new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
	}
}
