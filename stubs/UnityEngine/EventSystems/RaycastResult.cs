// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): one UI object under a pointer.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public float distance;
		public int depth, sortingOrder;
		public Vector2 screenPosition;
		public Vector3 worldPosition;
		public bool isValid => gameObject != null;
	}
}
