// Stand-in for UnityEngine.MeshRenderer (Unity engine): a renderer whose bounds are its MeshFilter's mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		protected override Bounds LocalBounds { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds; } }
	}
}
