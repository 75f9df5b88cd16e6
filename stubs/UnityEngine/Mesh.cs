// Stand-in for UnityEngine.Mesh (Unity engine): vertex and index arrays with computed bounds and normals.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum MeshTopology { Triangles = 0 }

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Bounds bounds { get; set; }
		/// <summary>
		/// Topology and submesh are ignored here: the indices always replace the single triangle
		/// list, unlike Unity, which sets them on the given submesh.
		/// </summary>
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = (int[])indices.Clone(); }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		/// <summary>
		/// mergeSubMeshes is ignored and the result always has one triangle list, unlike Unity,
		/// which keeps one submesh per instance when it is false.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(), nr = new List<Vector3>(); List<int> t = new List<int>(); List<Vector2> u = new List<Vector2>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int o = v.Count;
				foreach (Vector3 p in c.mesh.m_Vertices) v.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
				foreach (Vector3 p in c.mesh.normals) nr.Add(useMatrices ? c.transform.MultiplyVector(p).normalized : p);
				foreach (int i in c.mesh.triangles) t.Add(i + o);
				u.AddRange(c.mesh.uv);
			}
			vertices = v.ToArray(); triangles = t.ToArray(); uv = u.ToArray(); normals = nr.ToArray();
		}
	}
}
