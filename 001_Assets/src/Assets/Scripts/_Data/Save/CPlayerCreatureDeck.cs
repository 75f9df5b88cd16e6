/*
 * Stores a player's creature deck as a fixed-size array of unit types, one per slot. Reset fills
 * every slot with NONE, and GetSlot returns NONE for indices that IsOutsideBounds rejects.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CPlayerCreatureDeck
    {
        public CTypes.EUnitType[] m_creatures = new CTypes.EUnitType[Constants.MAX_DECK_SIZE];

        public CTypes.EUnitType GetSlot(int _slotIdx)
        {
            if (m_creatures.IsOutsideBounds(_slotIdx))
            {
                return CTypes.EUnitType.NONE;
            }
            return m_creatures[_slotIdx];
        }

        public void SetSlot(int _slotIdx, CTypes.EUnitType _type)
        {
            // Unlike GetSlot, there is no bounds check here, so a bad index throws
            // IndexOutOfRangeException.
            m_creatures[_slotIdx] = _type;
        }

        /// <summary>
        /// This is a linear scan. Passing NONE reports whether any slot holds NONE.
        /// </summary>
        public bool IsCreatureSet(CTypes.EUnitType _type)
        {
            for (int i = 0; i < m_creatures.Length; ++i)
            {
                if (m_creatures[i] == _type)
                {
                    return true;
                }
            }

            return false;
        }

        public void Reset()
        {
            for (int i = 0; i < m_creatures.Length; ++i)
            {
                m_creatures[i] = CTypes.EUnitType.NONE;
            }
        }
    }
}
