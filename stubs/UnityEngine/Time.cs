// Stand-in for UnityEngine.Time (Unity engine): frame clock advanced by EnginePlayer by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime;
		internal static int s_FrameCount;
		internal static bool s_InFixed;
		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static void Reset() { s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f; s_FrameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
	}
}
