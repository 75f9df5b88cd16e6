/*
 * Holds game-wide settings: feature switches, layer indices, deck and map sizes, resource paths
 * and timing. Most are const and so are copied into callers at compile time. BUILD_ID,
 * DEFAULT_SPEAKER_ID and s_disabledMenues are static fields and can be changed at run time.
 */
using UnityEngine;
using System;
using Game.Data;

namespace Game
{
	public static class Constants
	{
		public const UInt64 STEAM_APP_ID = 0;

        /// <summary>
        /// True outside play mode, such as in the editor before Play is pressed.
        /// </summary>
        public static bool IsRegularStarted { get { return !UnityEngine.Application.isPlaying; } }
		public static bool IsConfiguredForRelease()
		{
			return false;
		}

		public static Menu.eOptionsSubComp[] s_disabledMenues =
		{
			Menu.eOptionsSubComp.CONTROLS,
			Menu.eOptionsSubComp.LANGUAGE,
		};


		public static string BUILD_ID = "19";

		public static string DEFAULT_SPEAKER_ID = "narrator";


		public const bool FORCE_HIDE_ALL_DEBUG_INFO = true;

		public const bool DEBUG_HUD_ENABLED = false;

		public const bool QUESTS_ENABLED = true;

		public const bool CHECKLIST_ENABLED = true;

		public const bool ACHIEVEMENTS_ENABLED = false;


		/// <summary>
		/// These are Unity layer indices, so each must lie in 0 to 31.
		/// </summary>
		public const int LAYER_DEFAULT = 0;
		public const int LAYER_OVERHEAD_ICONS = 20;
		public const int LAYER_WORLDMAP_NOFADE = 22;
		public const int LAYER_WORLDMAP_CLICKABLE = 23;

		public const int GS_MAXNUM = 4;

		public const int PLAYER_ID = 0;
		public const int ENEMY_ID = 1;
		public const float CURSOR_SPEED = 20;

		public const bool RESET_SAVEGAME_ON_FACTION_SELECTION = true;

		public const bool ENABLE_BACK_IN_MAIN_MENU = false;

		public const int MAX_DECK_SIZE = 3;
		/// <summary>
		/// Two above the normal limit, so 5 with MAX_DECK_SIZE at 3.
		/// </summary>
		public const int MAX_CHEAT_DECK_SIZE = MAX_DECK_SIZE + 2;

		public const bool SEPCIAL_ATTACK_USABLE = true;
		public const int NUM_WORLDMAP_LOCATIONS = 41;
        public const int NUM_LOCATIONS_PER_PLAYER = 36;
        public const int INITIAL_MINI_AMOUNTS = 0;
        public const int MINI_CAP_PER_TYPE = 99;

		public const CTypes.EUnitType PLAYER_UNITTYPE = CTypes.EUnitType.RANGED;
		public const EMiniModifierType FORCED_MINI = EMiniModifierType.ATTACK_INSTANT;

		public const string RESOURCES_PATH = "Assets/Data/Resources/";
		public const string LEVELDESCS_RESOURCES_SUB_PATH = "Data/LevelData/";
		/// <summary>
		/// Concatenated at compile time to Assets/Data/Resources/Data/LevelData/.
		/// </summary>
		public const string LEVELDESCS_RESOURCES_PATH = RESOURCES_PATH + LEVELDESCS_RESOURCES_SUB_PATH;
		public const string LEVELDESCS_EDITOR_PATH = "Assets/Editor/Data/LevelData/";

		public const float NO_ACTION_TURN_DELAY = 1.2f;
	}
}
