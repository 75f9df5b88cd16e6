// Stand-in for UnityEngine.Texture2D (Unity engine): a pixel array of a size; nothing is uploaded.
namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format { get; private set; }
		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.format = format; m_Pixels = new Color[width * height]; }
		public void SetPixels(Color[] colors) { System.Array.Copy(colors, m_Pixels, System.Math.Min(colors.Length, m_Pixels.Length)); }
		public void Apply() { }
	}
}
