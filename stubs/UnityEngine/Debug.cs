// Stand-in for UnityEngine.Debug (Unity engine): logs to the console (errors to stderr).
using System;
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + (message?.ToString() ?? "Null")); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + (message?.ToString() ?? "Null")); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		/// <summary>
		/// These draw nothing here, while Unity shows the line in the Scene view for duration
		/// seconds.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest = true) { }
	}
}
namespace UnityEngine.Assertions
{
	// The game only imports this namespace.
	public static class Assert { }
}
