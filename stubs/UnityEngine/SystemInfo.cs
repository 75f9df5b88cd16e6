// Stand-in for UnityEngine.SystemInfo (Unity engine): the device's abilities; no GPU is used, so every render format is taken.
namespace UnityEngine
{
	public static class SystemInfo
	{
		/// <summary>
		/// Always true here; Unity asks the graphics device whether it supports the format.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
	}
}
