// Stand-in for UnityEngine.RaycastHit (Unity engine): what a Physics ray test found.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}
}
