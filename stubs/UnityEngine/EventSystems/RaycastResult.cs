// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): one UI object under a pointer.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// This is empty here. Unity's RaycastResult carries the hit gameObject, distance and screen
	/// position.
	/// </summary>
	public struct RaycastResult
	{
	}
}
