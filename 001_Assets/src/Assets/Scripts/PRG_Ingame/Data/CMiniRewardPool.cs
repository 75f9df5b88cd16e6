/*
 * Holds one weight per mini modifier type and picks a random type in proportion to those weights.
 * InitializeFromGlobals fills the weights from static data. GetValueForMiniType maps each enum
 * value to its field, and GetRandomMini uses that mapping to build a weighted list and draw from
 * it.
 */
using Game.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CMiniRewardPool
    {
        public int AttackMini;
        public int HealMini;
        public int AttackBoostMini;
        public int ShieldMini;
        public int MovementMini;
        public int AttackDebuffMini;

        public void InitializeFromGlobals()
        {
            // Reads from CStaticDataManager.Instance, so the static data manager must exist before
            // this is called.
            AttackMini = CStaticDataManager.Instance.GetInt("ATTACK_INSTANT");
            HealMini = CStaticDataManager.Instance.GetInt("HEAL_INSTANT");
            AttackBoostMini = CStaticDataManager.Instance.GetInt("ATTACK_BOOST");
            ShieldMini = CStaticDataManager.Instance.GetInt("SHIELD_BOOST");
            MovementMini = CStaticDataManager.Instance.GetInt("MOVE_BOOST");
            AttackDebuffMini = CStaticDataManager.Instance.GetInt("ATTACK_REDUCE");
        }

        public int GetValueForMiniType(EMiniModifierType _type)
        {
            switch (_type)
            {
                case EMiniModifierType.ATTACK_INSTANT:
                    return AttackMini;
                case EMiniModifierType.HEAL_INSTANT:
                    return HealMini;
                case EMiniModifierType.ATTACK_BOOST:
                    return AttackBoostMini;
                case EMiniModifierType.SHIELD_BOOST:
                    return ShieldMini;
                case EMiniModifierType.MOVE_BOOST:
                    return MovementMini;
                case EMiniModifierType.ATTACK_REDUCE:
                    return AttackDebuffMini;
                // Types without a field, including MAX, weigh 0 and therefore never enter the
                // random pool.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Static and shared by all pools; it is cleared and refilled on each draw to avoid
        /// allocating a new list.
        /// </summary>
        private static List<EMiniModifierType> s_rewardBuffer = new List<EMiniModifierType>(20);

        public EMiniModifierType GetRandomMini()
        {
            s_rewardBuffer.Clear();


            // Walks the integer values from 0 up to MAX, so only enum values in that range can be
            // drawn. Zero or negative weights add no entries.
            for (int i = 0; i < (int)EMiniModifierType.MAX; i++)
            {
                var type = (EMiniModifierType)i;
                var buffCount = GetValueForMiniType(type);
                for (int j = 0; j < buffCount; j++)
                {
                    s_rewardBuffer.Add(type);
                }
            }


            // Each type appears once per weight point. For example, with AttackMini 2, HealMini 1
            // and the rest 0, the list is [ATTACK_INSTANT, ATTACK_INSTANT, HEAL_INSTANT], and a
            // uniform pick returns ATTACK_INSTANT two times in three.
            return s_rewardBuffer.GetRandom();
        }
    }
}
