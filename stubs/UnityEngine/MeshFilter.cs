// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh of a MeshRenderer; reading mesh gives an own copy as Unity does.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		bool m_Own;
		public Mesh sharedMesh { get; set; }
		public Mesh mesh
		{
			get
			{
				if (!m_Own && sharedMesh != null) { Mesh m = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices, triangles = sharedMesh.triangles, uv = sharedMesh.uv, normals = sharedMesh.normals }; sharedMesh = m; m_Own = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; m_Own = true; }
		}
	}
}
