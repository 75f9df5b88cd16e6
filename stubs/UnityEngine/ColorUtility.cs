// Stand-in for UnityEngine.ColorUtility (Unity engine): HTML color strings.
namespace UnityEngine
{
	public static class ColorUtility
	{
		public static string ToHtmlStringRGB(Color c) { Color32 k = c; return k.r.ToString("X2") + k.g.ToString("X2") + k.b.ToString("X2"); }
	}
}
