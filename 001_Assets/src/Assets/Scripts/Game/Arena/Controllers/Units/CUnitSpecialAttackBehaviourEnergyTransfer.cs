/*
 * Special attack that damages the target and heals the caster by the special's healing amount when
 * the damage would get through. Damage is the base value from data plus the caster's attack-boost
 * sum minus its attack-reduce sum, never below zero.
 */
using System;
using Data.Arena;
using Game.Data;
using UnityEngine;

namespace Game.Arena
{
    public class CUnitSpecialAttackBehaviourEnergyTransfer : CUnitSpecialAttackBehaviour, ISimpleSessionAccess
    {
        public static CUnitSpecialAttackBehaviourEnergyTransfer Create()
        {
            return new CUnitSpecialAttackBehaviourEnergyTransfer();
        }
        public CUnitSpecialAttackBehaviourEnergyTransfer() : base(ESpecialAttackType.ENERGY_TRANSFER) { }

        protected override void OnSpecialExecuted(STargetDesc _target, Action _completeCallBack, SInteractionPayload _payload)
        {
            var target = _target.TargetEntityInstance as ConcreteEntityUnit;
            var damageValue = GetDamageValue();
            // The modified damage is computed only to decide on healing. ApplyDamage still
            // receives the unmodified value.
            var modifiedDamage = target.GetModifiedDamage(damageValue, out var _, CTypes.EDamageSource.UNSPECIFIED);
            
            target.ApplyDamage(damageValue, _completeCallBack, ConcreteUnit, CTypes.EDamageSource.UNSPECIFIED);

            //if anything was actually damaged, heal the caster unit
            if (modifiedDamage > 0)
            {
                // Healing happens right after ApplyDamage is called, without waiting for its
                // completion callback.
                ConcreteUnit.ApplyHeal(this.SpecialAttackData.m_healing);
            }
        }

        protected override void ProcessGameActionInternal(ERequestedGameAction _action, Action _completeCallBack)
        {
            _completeCallBack.InvokeIfNotNull();
        }

        protected override int GetDamageValue()
        {
            // Example: base 4, boost 2, reduce 3 gives 3; base 1 with reduce 5 gives -4, clamped
            // to 0.
            var baseDamageValue = SpecialAttackData.GetDamage(0);
            var buffed = ConcreteUnit.GetModifierBaseValueSum(EModificationFlags.ATTACK_BOOST);
            var nerfed = ConcreteUnit.GetModifierBaseValueSum(EModificationFlags.ATTACK_REDUCE);
            var finalDamageValue = baseDamageValue + buffed - nerfed;
            return Math.Max(0, finalDamageValue);
        }
    }
}
