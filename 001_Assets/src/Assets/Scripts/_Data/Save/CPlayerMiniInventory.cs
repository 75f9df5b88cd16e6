/*
 * Counts of each mini-modifier item the player holds, stored as one public int per modifier type.
 * GetValueForMiniType and SetMinis map an enum value to its field through matching switches, and
 * GetTotalMiniCount sums through the getter. A new type therefore needs a field and a case in both
 * switches.
 */
using System;
using Game.Data;

namespace Game
{
    [Serializable]
    public class CPlayerMiniInventory
    {
        public int AttackMini;
        public int HealMini;
        public int AttackBoostMini;
        public int ShieldMini;
        public int MovementMini;
        public int AttackDebuffMini;

        /// <summary>
        /// Types without a case, such as MAX, read as 0.
        /// </summary>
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
            }
            return 0;
        }

        /// <summary>
        /// Types without a case are ignored with no error.
        /// </summary>
        public void SetMinis(EMiniModifierType _type, int _value)
        {
            switch (_type)
            {
                case EMiniModifierType.ATTACK_INSTANT:
                    AttackMini = _value;
                    break;
                case EMiniModifierType.HEAL_INSTANT:
                    HealMini = _value;
                    break;
                case EMiniModifierType.ATTACK_BOOST:
                    AttackBoostMini = _value;
                    break;
                case EMiniModifierType.SHIELD_BOOST:
                    ShieldMini = _value;
                    break;
                case EMiniModifierType.MOVE_BOOST:
                    MovementMini = _value;
                    break;
                case EMiniModifierType.ATTACK_REDUCE:
                    AttackDebuffMini = _value;
                    break;
            }
        }

        public int GetTotalMiniCount()
        {
            int totalAmount = 0;
            // Casts every integer from 0 up to MAX, which assumes the enum values run contiguously
            // from 0; any value without a case adds 0. For example, 2 attack minis, 3 heal minis
            // and all others 0 give a total of 5.
            for (int i = 0; i < (int)EMiniModifierType.MAX; ++i)
            {
                totalAmount += GetValueForMiniType((EMiniModifierType)i);
            }
            return totalAmount;
        }

        /// <summary>
        /// Puts every count back to 0.
        /// </summary>
        public void Reset()
        {
            AttackMini = 0;
            HealMini = 0;
            AttackBoostMini = 0;
            ShieldMini = 0;
            MovementMini = 0;
            AttackDebuffMini = 0;
        }
    }
}
