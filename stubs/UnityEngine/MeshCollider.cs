// Stand-in for UnityEngine.MeshCollider (Unity engine): tested by its mesh's bounds.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		protected override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
	}
}
