/*
 * Carries one level's tuning as read from JSON: round thresholds for star ratings, an arena
 * reward, the creature and unit type tied to the level, and two bit-flag sets for restrictions and
 * completion actions. Callers test a restriction through IsRestrictionSet and turn the round in
 * which the arena was finished into a star rating with GetStars.
 */
using System;

using Game;
using static Game.CTypes;
using Game.Data;

namespace Assets.LevelManager.EditorSharedClasses
{
    public class GeneralLevelSettings
    {
        /// <summary>
        /// Values are powers of two, so several actions can be combined with |. None is 0.
        /// </summary>
        [Flags]
        public enum ELevelCompletionActions
        {
            None,

            UnlockDefaultMiniPool = 1 << 0,
            UnlockOrUpgradeCreature = 1 << 1
        }

        [Flags]
        public enum ELevelRestrictions
        {
            None,

            DeactivateMiniPhase = 1 << 0,
            RestrictPlayerMini = 1 << 1
        }

        public string[] ContentFlagsNames { get; private set; }
        public string m_levelName;

        public CArenaReward m_arenaReward = new CArenaReward();
        public int m_2starRound = 6;
        public int m_3starRound = 4;

        public int m_creatureId;
        public EUnitLevel m_creatureLevel;
        public EUnitType m_forcedUnitType = EUnitType.NONE;

        public ELevelRestrictions m_levelRestrictions = ELevelRestrictions.None;
        public ELevelCompletionActions m_levelCompletionActions = ELevelCompletionActions.None;
        public EMiniModifierType m_restrictedToMini = EMiniModifierType.NONE;
        private int m_contentFlagsMax;

        public bool IsRestrictionSet(ELevelRestrictions _restriction)
        {
            // Enum.HasFlag checks that every bit of _restriction is set, so passing None (0)
            // always returns true.
            return m_levelRestrictions.HasFlag(_restriction);
        }

        public int GetStars(int _arenaCompletionRound)
        {
            // Lower rounds rate higher. With the defaults 4 and 6, round 4 gives 3 stars, round 5
            // or 6 gives 2, and round 7 gives 1.
            if(_arenaCompletionRound <= m_3starRound)
            {
                return 3;
            }
            else if(_arenaCompletionRound <= m_2starRound)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
    }
}
