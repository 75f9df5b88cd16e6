// Stand-in for Rewired.Player (Rewired): reads its actions from UnityEngine.ScriptedInput by action name (see ReInput); only the player
// with the keyboard and mouse (player 0) gets input, and an action reads false/0 while no map of its category is enabled.
// Repeating buttons fire on the press, then after 0.5 s every 0.1 s (unscaled time) while held.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		readonly Dictionary<int, float> m_NextRepeat = new Dictionary<int, float>();
		readonly Dictionary<int, KeyValuePair<int, bool>> m_RepeatFrame = new Dictionary<int, KeyValuePair<int, bool>>();
		readonly float[] m_Vibration = new float[2];

		public int id { get; private set; }
		public ControllerHelper controllers { get; private set; }

		internal Player(int playerId, bool keyboardAndMouse)
		{
			id = playerId;
			controllers = new ControllerHelper(keyboardAndMouse);
		}

		string Readable(int actionId)
		{
			ReInput.ActionInfo a;
			if (!controllers.hasKeyboard || !ReInput.s_Actions.TryGetValue(actionId, out a)) return null;
			foreach (ControllerMap m in controllers.maps.GetAllMaps()) if (m.enabled && m.categoryId == a.categoryId) return a.name;
			return null;
		}

		public bool GetButton(int actionId) { string n = Readable(actionId); return n != null && ScriptedInput.GetButton(n); }
		public bool GetButtonDown(int actionId) { string n = Readable(actionId); return n != null && ScriptedInput.GetButtonDown(n); }
		public bool GetButtonUp(int actionId) { string n = Readable(actionId); return n != null && ScriptedInput.GetButtonUp(n); }
		public float GetAxis(int actionId) { string n = Readable(actionId); return n != null ? ScriptedInput.GetAxis(n) : 0f; }
		public bool GetButtonDown(string actionName) { return GetButtonDown(Id(actionName)); }
		public float GetAxis(string actionName) { return GetAxis(Id(actionName)); }
		static int Id(string actionName)
		{
			foreach (KeyValuePair<int, ReInput.ActionInfo> a in ReInput.s_Actions) if (string.Equals(a.Value.name, actionName, System.StringComparison.OrdinalIgnoreCase)) return a.Key;
			return -1;
		}

		public bool GetButtonRepeating(int actionId)
		{
			KeyValuePair<int, bool> seen;
			if (m_RepeatFrame.TryGetValue(actionId, out seen) && seen.Key == Time.frameCount) return seen.Value;
			bool result = false;
			float next;
			if (GetButtonDown(actionId)) { m_NextRepeat[actionId] = Time.unscaledTime + 0.5f; result = true; }
			else if (GetButton(actionId) && m_NextRepeat.TryGetValue(actionId, out next) && Time.unscaledTime >= next) { m_NextRepeat[actionId] = Time.unscaledTime + 0.1f; result = true; }
			m_RepeatFrame[actionId] = new KeyValuePair<int, bool>(Time.frameCount, result);
			return result;
		}

		bool Any(int edge)
		{
			foreach (int action in ReInput.s_Actions.Keys)
				if (edge == 0 ? GetButton(action) : edge > 0 ? GetButtonDown(action) : GetButtonUp(action)) return true;
			return false;
		}
		public bool GetAnyButton() { return Any(0); }
		public bool GetAnyButtonDown() { return Any(1); }
		public bool GetAnyButtonUp() { return Any(-1); }

		public float GetVibration(int motorIndex) { return motorIndex >= 0 && motorIndex < m_Vibration.Length ? m_Vibration[motorIndex] : 0f; }
		/// <summary>
		/// This only stores the level for GetVibration, while Rewired drives the motors of the
		/// player's joysticks.
		/// </summary>
		public void SetVibration(int motorIndex, float motorLevel, bool stopOtherMotors)
		{
			if (stopOtherMotors) StopVibration();
			if (motorIndex >= 0 && motorIndex < m_Vibration.Length) m_Vibration[motorIndex] = Mathf.Clamp01(motorLevel);
		}
		public void StopVibration() { for (int i = 0; i < m_Vibration.Length; i++) m_Vibration[i] = 0f; }

		public sealed class ControllerHelper
		{
			readonly Controller m_Keyboard;
			internal ControllerHelper(bool keyboardAndMouse)
			{
				hasKeyboard = hasMouse = keyboardAndMouse;
				if (keyboardAndMouse) m_Keyboard = new Controller(ControllerType.Keyboard, 0);
				maps = new MapHelper(keyboardAndMouse);
			}

			public bool hasKeyboard { get; private set; }
			public bool hasMouse { get; private set; }
			public IList<Joystick> Joysticks { get { return new Joystick[0]; } }
			public int joystickCount { get { return 0; } }
			public MapHelper maps { get; private set; }
			/// <summary>
			/// Always the keyboard here, or null for players without one, while Rewired returns the
			/// controller last used, or null before any input.
			/// </summary>
			public Controller GetLastActiveController() { return m_Keyboard; }

			public sealed class MapHelper
			{
				readonly List<ControllerMap> m_Maps = new List<ControllerMap>();
				internal MapHelper(bool keyboard)
				{
					if (keyboard) foreach (int c in ReInput.s_Categories) m_Maps.Add(new ControllerMap(ControllerType.Keyboard, c, 0));
				}
				public IList<ControllerMap> GetAllMaps() { return m_Maps; }
			}
		}
	}
}
