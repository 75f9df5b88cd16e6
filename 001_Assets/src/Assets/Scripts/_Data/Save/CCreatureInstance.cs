using System;

namespace Game
{
    /// <summary>
    /// A creature of the player's inventory and its level (0 = locked), saved with the slot.
    /// </summary>
    [Serializable]
    public class CCreatureInstance
    {
        public int m_id;
        public CTypes.EUnitType m_type;
        public int m_level;

        public void SetLevel(int _level)
        {
            m_level = _level;
        }
    }
}
