/*
 * Cheat that sets the number of minis for one modifier type, or for every type, and then saves the
 * current slot if it has changed.
 */
using Game.Data;

namespace Game
{
    public class CheatActionFillMinis : CheatActionMeta
    {
        private int m_minis = 10;
        private EMiniModifierType m_miniType = EMiniModifierType.MAX;

        public override void Invoke()
        {
            // NONE or MAX selects all types: the loop sets each enum value below MAX to m_minis,
            // which is 10 by default.
            if (m_miniType == EMiniModifierType.NONE || m_miniType == EMiniModifierType.MAX)
            {
                for (var i = 0; i < (int)EMiniModifierType.MAX; i++)
                {
                    CZaltetixPlayerDataManager.Instance.SetMinis((EMiniModifierType) i, m_minis);
                }
            }
            else
            {
                CZaltetixPlayerDataManager.Instance.SetMinis(m_miniType, m_minis);
            }

            CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
        }
    }
}
