// Stand-in for UnityEngine.Screen (Unity engine): a fixed 1920x1080 display; nothing is drawn.
namespace UnityEngine
{
	public struct Resolution { public int width, height; }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get { return 96f; } }
		public static int sleepTimeout { get; set; } = -2;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}
}
