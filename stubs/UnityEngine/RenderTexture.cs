// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a size; holds nothing drawn.
namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2, Default = 7 }

	public class RenderTexture : Texture
	{
		bool m_Created;
		public int depth { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; this.depth = depth; }
		public bool Create() { m_Created = true; return true; }
	}
}
