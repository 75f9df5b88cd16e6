// Stand-in for UnityEngine.CanvasGroup (Unity engine): alpha and interaction switches of a UI sub-tree.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
