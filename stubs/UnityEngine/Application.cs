// Stand-in for UnityEngine.Application (Unity engine): paths (see EnginePlayer.DataPath), platform, the quit request; OpenURL only logs the address.
using System;
using System.IO;
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0 }

	public static class Application
	{
		public static string dataPath { get { return EnginePlayer.DataPath; } }
		public static string persistentDataPath { get { return EnginePlayer.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(EnginePlayer.DataPath, "StreamingAssets"); } }
		public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Always NotReachable in this stub, while Unity reports the device's actual network state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { EnginePlayer.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}
}
