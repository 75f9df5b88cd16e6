// Stand-in for UnityEngine.Canvas (Unity engine): root of a UI tree; keeps its settings, draws nothing.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas { get { Canvas c = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
		public static void ForceUpdateCanvases() { }
	}
}
