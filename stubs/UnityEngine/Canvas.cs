// Stand-in for UnityEngine.Canvas (Unity engine): root of a UI tree; keeps its settings, draws nothing.
namespace UnityEngine
{

	public sealed class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
	}
}
