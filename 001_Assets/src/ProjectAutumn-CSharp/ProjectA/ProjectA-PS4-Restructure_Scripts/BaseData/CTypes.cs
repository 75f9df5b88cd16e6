/*
 * Defines shared game enums and the SResourceInfo descriptor for a resource, plus helpers that
 * parse resource names and derive localisation ids. SResourceInfo is written to and read from JSON
 * nodes with the short keys t for type and s for sub type.
 */
using System;

using Game.Data;

using SimpleJSON;

namespace Game
{
	public static class CTypes
	{
		/// <summary>
		/// Gives one bit per faction below MAX: with four factions, (1 &lt;&lt; 4) - 1 = 15, binary
		/// 1111.
		/// </summary>
		public const int MaskAllFactions = (1 << (int)EFaction.MAX) - 1;

		// ==========================================================================================================
		// Resources, ItemLoots and LootTables

		public enum EResourceType
		{
			NONE = -1,

			MONEY,
			CAR_PART,

			EOL
		}

		public struct SResourceInfo
		{
			/// <summary>
			/// Read-only after construction, because the properties below only expose these fields.
			/// </summary>
			private EResourceType m_type;
			private int m_subType;
			private EUnlockIcon m_unlockIcon;

			public EResourceType type { get { return m_type; }  }
			public int subType { get { return m_subType; } }
			public EUnlockIcon unlockIcon { get { return m_unlockIcon; } }

			public static bool RequiresSubType(EResourceType _type)
			{
				return _type == EResourceType.CAR_PART;
			}

			public static bool RequiresUnlockIconType(EResourceType _type)
			{
				return _type == EResourceType.CAR_PART;
			}

			/// <summary>
			/// The complement of the two checks above: car parts carry a sub type and an icon,
			/// while other resources carry an amount.
			/// </summary>
			public static bool RequiresAmountType(EResourceType _type)
			{
				return _type != EResourceType.CAR_PART;
			}

			/// <summary>
			/// Passes sub type -1, so using it for CAR_PART fails the assertion below.
			/// </summary>
			public SResourceInfo(EResourceType _type) 
				: this(_type, -1, EUnlockIcon.QUEST)
			{ }

			public SResourceInfo(EResourceType _type, int _subType, EUnlockIcon _unlockIcon = EUnlockIcon.QUEST)
			{
				CDralaviaDebug.Assert(!RequiresSubType(_type) || _subType != -1, "SubType must be given for resource of type " + _type);

				m_type = _type;
				m_subType = _subType;
				m_unlockIcon = _unlockIcon;
			}

			public static SResourceInfo FromJSON(JSONNode _node)
			{
				// The unlock icon is not stored in JSON, so a read-back resource always gets the
				// QUEST default.
				int type = _node["t"].AsInt;
				int subType = -1;

				if(_node["s"] != null)
				{
					subType = _node["s"].AsInt;
				}

				return new SResourceInfo((EResourceType)type, subType);
			}

			public void ToJSON(JSONNode _node)
			{
				_node["t"].AsInt = (int)m_type;
				
				// A sub type of -1 means none, so the s key is left out and FromJSON reads it back
				// as -1.
				if(subType != -1)
				{
					_node["s"].AsInt = m_subType;
				}
			}

			public override string ToString()
			{
				return string.Format("Type: {0} SubType: {1} UnlockIcon: {2}", type.ToString(), subType, unlockIcon);
			}
		}

		public static EResourceType ParseResourceType(string aStringValue)
		{
			try
			{
				// Upper-casing makes names case-insensitive, so money and Money both give MONEY,
				// and an unknown name becomes a GameConfigException.
				return (EResourceType)Enum.Parse(typeof(EResourceType), aStringValue.ToUpper());
			}
			catch (ArgumentException)
			{
				throw new GameConfigException("Could not parse CTypes.EResourceType from string " + aStringValue);
			}
		}

		[Flags]
		public enum EResourceGenerationCause
		{
			None = 0,
			QuestResourceAdjusted = 1 << 0,
			QuestReward = 1 << 1,
			AchievementReward = 1 << 2,
			CollectedInAdventureMode = 1 << 3,

			Cheat = 1 << 8,

			/// <summary>
			/// -1 has every bit set, so All matches every flag above.
			/// </summary>
			All = -1,
		}

		public static int GetLocaIdForResource(EResourceType _type)
		{
			// Localisation ids start at 100: MONEY gives 100, CAR_PART 101 and NONE 99.
			return 100 + (int)_type;
		}

		// ==========================================================================================================
		// Factions, Phases, Types

		public enum EFaction
		{
			NONE = -1,

			LAVA,
			JUNGLE,
			ICE,
			STONE,

			MAX
		}

		public enum ETurnType
		{
			NONE = -1,

			MINIS,

			CREATURE_OWN,
			CREATURE_ENEMY,

			TRAPS,

			MAX
		}

		public enum EUnitActionType
		{
			NONE = -1,

			BASE,
			SPECIAL,

			MAX
		}

		public enum EUnitType
		{
			NONE = -1,

			STARTER,
			TANK,
			SCOUT,
			DAMAGER,
			RANGED,

			MAX
		}

		public enum EUnitLevel
		{
			LVL0_LOCKED = 0,
			LVL1_UnlockCreature = 1,

			LVL2_SpecialUnlock = 2,

			LVL3_PassiveUnlock = 3,
			LVL4_PassiveUpgrade = 4,
		}

		public enum EDamageSource
		{
			UNSPECIFIED,
			DOT
		}

		[Flags]
		public enum EUnitFlags
		{
			FullPassiveChance = 1 << 0,
			BlockSpecial = 1 << 1,
		}

		public enum EPassiveType
		{
			NONE = -1,

			COUNTER,
			CRIT,
			ABSORB,

			MAX
		};

		public enum EPhaseType
		{
			NONE = -1,

			MINIS,
			CREATURES,
			FINISH,
			ENVIRONMENT,

			MAX
		}

		public enum ERobotActionType
		{
			NONE = -1,

			ATTACK,

			MAX
		}

		public enum EQuestGiver
		{
			NONE = -1,
		}

		public enum EAdvSkill
		{
			/// <summary>
			/// Unlike most enums here, NONE is 0 and ALL is -1, so skills combine as bits: JUMPING
			/// | NITRO is 3.
			/// </summary>
			NONE = 0,

			JUMPING = 1,
			NITRO = 2,

			ALL = -1,
		}

		public enum EContextAction
		{
			NONE = -1,

			UNFOSSILIZE,
			UNFREEZE
		}

		// ==========================================================================================================
		// Menu

		public enum EUnlockIcon
		{
			NONE,

			SCENECOLLECT,
			QUEST,
			CHECKLIST_BALOON,
			CHECKLIST_RING,
			CHECKLIST_BANNER,
			CHECKLIST_STAR,
			CHECKLIST_LETTERBOX,
			CHECKLIST_HAY,
			CHECKLIST_LEAVES,
			CHECKLIST_STALAGMITES,
		}
	}
}
