/*
 * Cheat that sets one creature type's level, LVL1_UnlockCreature by default, and then saves the
 * current slot if it is dirty.
 */
using static Game.CTypes;

namespace Game
{
    public class CheatActionSetCreatureLevel : CheatActionMeta
    {
        private EUnitType m_creatureType;

        private EUnitLevel m_level = EUnitLevel.LVL1_UnlockCreature;

        public override void Invoke()
        {
            CZaltetixPlayerDataManager.Instance.SetCreatureLevel(m_creatureType, m_level);

            CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
        }
    }
}
