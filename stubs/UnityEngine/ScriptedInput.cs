// Stand-in for the input devices (Unity engine): buttons and axes set by a test or a script file, seen by Input and Rewired.
// A change is seen from the next EnginePlayer.Step on; down/up edges compare a frame with the one before.
// Script lines: "FRAME NAME VALUE" (FRAME = Time.frameCount of the Step that applies it, the first Step being 0; NAME may hold
// spaces; VALUE a number, true/false or down/up; it sets the axis NAME to the value and the button NAME to value != 0). '#' starts a comment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
namespace UnityEngine
{
	public static class ScriptedInput
	{
		static readonly StringComparer s_Cmp = StringComparer.OrdinalIgnoreCase;
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>(s_Cmp), s_SeenAxes = new Dictionary<string, float>(s_Cmp);
		static HashSet<string> s_Down = new HashSet<string>(s_Cmp), s_Seen = new HashSet<string>(s_Cmp), s_Prev = new HashSet<string>(s_Cmp);
		static readonly List<KeyValuePair<int, Action>> s_Script = new List<KeyValuePair<int, Action>>();

		public static void SetButton(string name, bool down) { if (down) s_Down.Add(name); else s_Down.Remove(name); }
		public static void SetAxis(string name, float value) { s_Axes[name] = value; }
		public static bool GetButton(string name) { return s_Seen.Contains(name); }
		public static bool GetButtonDown(string name) { return s_Seen.Contains(name) && !s_Prev.Contains(name); }
		public static bool GetButtonUp(string name) { return !s_Seen.Contains(name) && s_Prev.Contains(name); }
		public static float GetAxis(string name) { return s_SeenAxes.TryGetValue(name, out float v) ? v : 0f; }
		internal static bool AnyButton(bool down) { return s_Seen.Any(n => !down || !s_Prev.Contains(n)); }

		public static void LoadScript(string path)
		{
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				int a = line.IndexOf(' '), b = line.LastIndexOf(' ');
				int frame = int.Parse(line.Substring(0, a), CultureInfo.InvariantCulture);
				string name = line.Substring(a + 1, b - a - 1).Trim(), value = line.Substring(b + 1).ToLowerInvariant();
				float v = value == "true" || value == "down" ? 1f : value == "false" || value == "up" ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
				s_Script.Add(new KeyValuePair<int, Action>(frame, () => { SetAxis(name, v); SetButton(name, v != 0f); }));
			}
		}
		public static void Clear() { s_Axes.Clear(); s_SeenAxes.Clear(); s_Down.Clear(); s_Seen.Clear(); s_Prev.Clear(); s_Script.Clear(); }

		internal static void BeginFrame(int frame)
		{
			foreach (KeyValuePair<int, Action> e in s_Script) if (e.Key == frame) e.Value();
			s_Prev = s_Seen;
			s_Seen = new HashSet<string>(s_Down, s_Cmp);
			s_SeenAxes = new Dictionary<string, float>(s_Axes, s_Cmp);
		}
	}
}
