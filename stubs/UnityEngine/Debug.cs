// Stand-in for UnityEngine.Debug (Unity engine): logs to the console (errors to stderr).
using System;
namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(LogType type, string message)
		{
			if (type == LogType.Log) Console.WriteLine(message);
			else if (type == LogType.Warning) Console.WriteLine("Warning: " + message);
			else Console.Error.WriteLine(type + ": " + message);
		}
		public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message?.ToString()); }
		public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}
}
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null) { if (!condition) throw new Exception("Assertion failed. Value was False" + (message == null ? "" : "\n" + message)); }
	}
}
