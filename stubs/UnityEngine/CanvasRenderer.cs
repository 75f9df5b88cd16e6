// Stand-in for UnityEngine.CanvasRenderer (Unity engine): keeps a UI element's color, alpha and material; draws nothing.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		public bool hasRectClipping { get; private set; }
		public Rect clipRect { get; private set; }
		public void EnableRectClipping(Rect rect) { clipRect = rect; hasRectClipping = true; }
		public void DisableRectClipping() { hasRectClipping = false; }
		public void SetColor(Color c) { m_Color = c; }
		public void SetAlpha(float a) { m_Color.a = a; }
	}
}
