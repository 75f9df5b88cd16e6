/*
 * Holds the player's creature instances in a five-slot array, ordered by the static data list
 * "CreatureUnlockOrder". Reset rebuilds the instances from that list, giving level 1 to the
 * creature whose type is the enum's default value and level 0 to the others. Level reads and
 * writes look an instance up by its type.
 */
using System;
using System.Collections.Generic;
using Data;

namespace Game
{
    [Serializable]
    public class CPlayerCreatureInventory
    {
        public CCreatureInstance[] m_creatures = new CCreatureInstance[5];

        /// <summary>
        /// Linear search that returns null when no instance has the type. Each slot is
        /// dereferenced, so Reset must have filled the array first.
        /// </summary>
        public CCreatureInstance GetCreatureInstance(CTypes.EUnitType _type)
        {
            foreach (CCreatureInstance instance in m_creatures)
            {
                if (instance.m_type == _type)
                {
                    return instance;
                }
            }

            return null;
        }

        public int GetCreatureLevel(CTypes.EUnitType _type)
        {
            // The type must be present in the inventory, because GetCreatureInstance returns null
            // otherwise.
            return GetCreatureInstance(_type).m_level;
        }

        public void SetCreatureLevel(CTypes.EUnitType _type, int _level)
        {
            GetCreatureInstance(_type).SetLevel(_level);
        }

        public int UnlockedCreatureCount
        {
            get
            {
                // Scans from the end, so the result is the index of the last slot with a level
                // above zero, plus one. It is not a count: levels [1, 0, 2, 0, 0] give 3.
                for (int i = m_creatures.Length - 1; i >= 0; --i)
                {
                    if (m_creatures[i] != null &&
                        m_creatures[i].m_level > 0)
                        return i + 1;
                }

                return 0;
            }
        }

        public void Reset()
        {
            InitializeCreatures();
        }

        private void SetCreature(int _id, CCreatureInstance _instance)
        {
            m_creatures[_id] = _instance;
        }

        private void InitializeCreatures()
        {
            List<string> creatureIds = CStaticDataManager.ParseStringList(CStaticDataManager.Instance.GetString("CreatureUnlockOrder"));
            for (int i = 0; i < creatureIds.Count; ++i)
            {
                // Each id must name an EUnitType member, or Enum.Parse throws. The list must hold
                // at most five ids, the array size.
                CTypes.EUnitType type = (CTypes.EUnitType)Enum.Parse(typeof(CTypes.EUnitType), creatureIds[i]);
                CCreatureInstance instance = new CCreatureInstance { m_type = type, m_id = i };
                instance.m_level = (type == default(CTypes.EUnitType)) ? 1 : 0; // start with one unlocked hero
                SetCreature(i, instance);
            }
        }
    }
}
