// Stand-in for UnityEngine.TextMesh (Unity engine): keeps its text and color; draws nothing.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
