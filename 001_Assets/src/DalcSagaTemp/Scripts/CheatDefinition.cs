/*
 * ScriptableObject asset, created from the Dev Efficiency menu, that holds cheat settings: a flag
 * set of active cheats plus override values such as factions, step range, special attack, player
 * units and time scale.
 */
using System;
using System.Collections.Generic;
using Data.Arena;
using Game.Data;
using UnityEngine;

namespace Game
{
    [Serializable]
    [CreateAssetMenu(fileName = "Cheats", menuName = "Dev Efficiency/CheatDefinition")]
    public class CheatDefinition : ScriptableObject
    {
        [Serializable]
        public class SCheatUnitDeckEntry
        {
            public CTypes.EUnitType m_unitType;
        }

        public CHEATS m_activeCheats;
        public List<string> m_warpTargetNames;
        public string m_quickPackageId = "Region1";
        public int m_quickLevelIdx;
        public CTypes.EFaction m_overrideArenaTheme;
        public int m_overridePlayerStepRange = 5;
        public ESpecialAttackType m_overrideSpecial = ESpecialAttackType.COMBAT_MODE;
        public CTypes.EFaction m_overridePlayerFaction = CTypes.EFaction.STONE;
        public SCheatUnitDeckEntry[] m_playerUnits;
        public CTypes.EFaction m_overrideOpponentFaction;
        public float m_timeScale = 1f;

        /// <summary>
        /// Tests the flags with a bitwise AND, so it returns true when any of the given bits is set
        /// in m_activeCheats.
        /// </summary>
        public bool IsCheatActive(CHEATS _singleFlag)
        {
            return (m_activeCheats & _singleFlag) != 0;
        }
    }
}
