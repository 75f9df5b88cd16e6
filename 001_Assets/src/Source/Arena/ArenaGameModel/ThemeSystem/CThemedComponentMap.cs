/*
 * Maps each faction to a component of type T; this is the component-based counterpart of
 * CThemedAssetMap.
 */
using UnityEngine;

using Game.Arena;


namespace Game.Arena
{
    public abstract class CThemedComponentMap<T> : CThemedAssetBase where T : Component
    {
        //Public fields
        public T m_lava;
        public T m_jungle;
        public T m_ice;
        public T m_stone;

        //Methods
        protected void ForEach(System.Action<T, CTypes.EFaction> _action)
        {
            // Walks every value below EFaction.MAX. Unity's implicit bool test skips components
            // that are unassigned or destroyed, and values with no case in GetAppearance return
            // null and are skipped too.
            for (int i = 0, n = (int)CTypes.EFaction.MAX; i < n; i++)
            {
                T appearence = GetAppearance((CTypes.EFaction)i);
                if (appearence)
                {
                    _action.Invoke(appearence, (CTypes.EFaction)i);
                }
            }
        }

        /// <summary>
        /// Any faction other than the four mapped ones yields null.
        /// </summary>
        public T GetAppearance(CTypes.EFaction _faction)
        {
            switch (_faction)
            {
                case CTypes.EFaction.LAVA:
                    return m_lava;
                case CTypes.EFaction.JUNGLE:
                    return m_jungle;
                case CTypes.EFaction.ICE:
                    return m_ice;
                case CTypes.EFaction.STONE:
                    return m_stone;
                default:
                    return null;
            }
        }
    }
}
