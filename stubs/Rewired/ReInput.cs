// Stand-in for Rewired.ReInput (Rewired): players and actions without devices. The actions and map categories are the game's own
// generated constants (RewiredConsts.ActionConst / CategoryConst, found by reflection); an action's NAME is its constant's field name
// (e.g. "UISUBMIT", any case), and that is the button/axis name read from UnityEngine.ScriptedInput.
using System;
using System.Collections.Generic;
using System.Reflection;
using Rewired.Dev;

namespace Rewired
{
	public static class ReInput
	{
		internal struct ActionInfo { public string name; public int categoryId; }

		static PlayerHelper s_Players;
		internal static readonly Dictionary<int, ActionInfo> s_Actions = new Dictionary<int, ActionInfo>();
		internal static readonly List<int> s_Categories = new List<int>();

		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get { if (s_Players == null) { LoadConstants(); s_Players = new PlayerHelper(); } return s_Players; } }

		/// <summary>
		/// No event here is ever raised, as the stub has no devices; Rewired raises them when
		/// controllers connect or disconnect.
		/// </summary>
		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		static void LoadConstants()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type actions = a.GetType("RewiredConsts.ActionConst"), categories = a.GetType("RewiredConsts.CategoryConst");
				if (actions == null || categories == null) continue;
				Dictionary<string, int> ids = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				foreach (FieldInfo f in categories.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					ids[f.Name] = (int)f.GetRawConstantValue();
					s_Categories.Add(ids[f.Name]);
				}
				foreach (FieldInfo f in actions.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					ActionIdFieldInfoAttribute info = f.GetCustomAttribute<ActionIdFieldInfoAttribute>();
					int category;
					ids.TryGetValue(info != null ? info.categoryName : "", out category);
					s_Actions[(int)f.GetRawConstantValue()] = new ActionInfo { name = f.Name, categoryId = category };
				}
				return;
			}
		}

		public sealed class PlayerHelper
		{
			readonly List<Player> m_Players = new List<Player>();
			readonly Player m_System = new Player(9999999, false);

			/// <summary>
			/// The count is fixed at four here, while Rewired builds its players from the input
			/// manager's configuration.
			/// </summary>
			internal PlayerHelper() { for (int i = 0; i < 4; i++) m_Players.Add(new Player(i, i == 0)); }

			public int playerCount { get { return m_Players.Count; } }
			public Player GetPlayer(int playerId)
			{
				if (playerId == m_System.id) return m_System;
				return playerId >= 0 && playerId < m_Players.Count ? m_Players[playerId] : null;
			}
		}
	}
}
