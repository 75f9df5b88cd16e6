/*
 * Maps achievement identifiers to trophy ids and exposes the manager as a static Instance while it
 * is registered. OnAddManager sets Instance after the base call, and OnRemoveManager clears it
 * after the base call, so Instance is non-null only between those two calls. Console logging
 * helpers add a fixed prefix and a level tag to each line.
 */
using System;
using System.Collections.Generic;
using Sony.NP;

namespace Game.Trophy
{
	internal class CPS4TrophyManager : CDralaviaManagerBase
	{
		/// <summary>
		/// Identity mapping where each TROPnnn maps to the integer nnn. ACHIEVEMENT_MAX has no
		/// entry, so looking it up with the indexer throws KeyNotFoundException.
		/// </summary>
		public readonly Dictionary<CAchievement.EType, int> AchievementTrophyMapping = new Dictionary<CAchievement.EType, int>
		{
			{ CAchievement.EType.TROP000, 0 },
			{ CAchievement.EType.TROP001, 1 },
			{ CAchievement.EType.TROP002, 2 },
			{ CAchievement.EType.TROP003, 3 },
			{ CAchievement.EType.TROP004, 4 },
			{ CAchievement.EType.TROP005, 5 },
			{ CAchievement.EType.TROP006, 6 },
			{ CAchievement.EType.TROP007, 7 },
			{ CAchievement.EType.TROP008, 8 },
			{ CAchievement.EType.TROP009, 9 },
			{ CAchievement.EType.TROP010, 10 },
			{ CAchievement.EType.TROP011, 11 },
			{ CAchievement.EType.TROP012, 12 },
			{ CAchievement.EType.TROP013, 13 },
			{ CAchievement.EType.TROP014, 14 },
			{ CAchievement.EType.TROP015, 15 },
			{ CAchievement.EType.TROP016, 16 },
			{ CAchievement.EType.TROP017, 17 },
			{ CAchievement.EType.TROP018, 18 },
			{ CAchievement.EType.TROP019, 19 },
			{ CAchievement.EType.TROP020, 20 },
			{ CAchievement.EType.TROP021, 21 },
			{ CAchievement.EType.TROP022, 22 },
			{ CAchievement.EType.TROP023, 23 },
			{ CAchievement.EType.TROP024, 24 },
			{ CAchievement.EType.TROP025, 25 },
			{ CAchievement.EType.TROP026, 26 },
			{ CAchievement.EType.TROP027, 27 }
		};

		private const int TrophyServiceLabel = 0;

		public List<int> RegisteredUsers = new List<int>();
		private List<int> RequestedUsers = new List<int>();

		public static CPS4TrophyManager Instance { get; private set; }

		/// <summary>
		/// Message is a composite format string filled from Format. A placeholder such as {0} with
		/// no matching argument makes string.Format throw FormatException.
		/// </summary>
		protected void Log(string Message, params object[] Format)
		{
			Console.WriteLine("[CPS4TrophyManager] [Info] " + string.Format(Message, Format));
		}

		protected void LogError(string Message, params object[] Format)
		{
			Console.WriteLine("[CPS4TrophyManager] [Error] " + string.Format(Message, Format));
		}

		/// <summary>
		/// Writes an error line only when the response reports an error code, converting that code
		/// to text with functionType.
		/// </summary>
		protected void LogIfReturnCodeIsError(string Message, ResponseBase response, FunctionTypes functionType)
		{
			if (response.IsErrorCode)
			{
				LogError("Error during {0}: {1}", Message, response.ConvertReturnCodeToString(functionType));
			}
		}

		/// <summary>
		/// Publishes this manager as the shared Instance once the base registration has run.
		/// </summary>
		protected override void OnAddManager()
		{
			base.OnAddManager();
			Instance = this;
		}

		public void RegisterUser(int _userId)
		{
		}

		public void UnlockAchievement(int _userId, CAchievement.EType Achievement)
		{
		}

		private void Main_OnAsyncEvent(NpCallbackEvent npEvent)
		{
		}

		/// <summary>
		/// Clears Instance so callers no longer reach a removed manager; any later registration
		/// replaces it.
		/// </summary>
		protected override void OnRemoveManager()
		{
			base.OnRemoveManager();
			Instance = null;
		}
	}
}
