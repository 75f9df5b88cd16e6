// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a renderer with its own mesh.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		protected override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
	}
}
