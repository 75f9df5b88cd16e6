// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
	}
}
