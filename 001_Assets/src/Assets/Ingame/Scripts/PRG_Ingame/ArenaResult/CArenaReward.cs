/*
 * Serializable holder of an override flag, an override mini reward pool, and a slot count that
 * defaults to -1.
 */
using System;

namespace Game
{
    [Serializable]
    public class CArenaReward
    {
        public bool OverrideDefaultPool = false;
        public CMiniRewardPool m_overrideMiniPool = new CMiniRewardPool();
        public int m_overrideRewardSlots = -1;
    }
}
