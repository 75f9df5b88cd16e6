// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a size; holds nothing drawn.
namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class RenderTexture : Texture
	{
		bool m_Created;
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public static RenderTexture active { get; set; }
		public bool IsCreated() => m_Created;
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
	}
}
