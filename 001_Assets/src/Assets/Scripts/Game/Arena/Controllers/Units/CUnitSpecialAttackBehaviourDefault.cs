/*
 * Special attack that deals no damage itself and instead applies a status modification to the
 * target. The attack type selects a creator from a table of paralysis, shield and damage-over-time
 * modifications. The created modification is applied with the caster and payload and is handed the
 * completion callback. Game actions pass straight to their callback.
 */
using Data.Arena;
using System.Collections.Generic;
using Game.Data;
using System;

namespace Game.Arena
{
    public class CUnitSpecialAttackBehaviourDefault : CUnitSpecialAttackBehaviour
    {
        /// <summary>
        /// FOSSILIZE and FREEZE share the paralysis class through different creators, and BURN and
        /// POISON do the same with the damage-over-time class. A type missing here fails only when
        /// the special is executed, not at construction.
        /// </summary>
        private Dictionary<ESpecialAttackType, Func<CSpecialModification>> m_modFactories = new Dictionary<ESpecialAttackType, Func<CSpecialModification>>
        { 
            { ESpecialAttackType.FOSSILIZE, CSpecialModificationParalysis.CreateFossilized },
            { ESpecialAttackType.FREEZE, CSpecialModificationParalysis.CreateFrozen },
            { ESpecialAttackType.SHIELD, CSpecialModificationShield.Create },
            { ESpecialAttackType.BURN, CSpecialModificationDOT.CreateBurning },
            { ESpecialAttackType.POISON, CSpecialModificationDOT.CreatePoison },
        };

        #region PUBLIC API

        public CUnitSpecialAttackBehaviourDefault(ESpecialAttackType _type) : base(_type) { }

        public static CUnitSpecialAttackBehaviourDefault Create(ESpecialAttackType _type)
        {
            return new CUnitSpecialAttackBehaviourDefault(_type);
        }
        #endregion
        #region OVERRIDES

        protected override int GetDamageValue()
        {
            // Zero is what the base ExecuteOn passes to DoSpecialAttack for these specials.
            return 0;
        }

        protected override void OnSpecialExecuted(STargetDesc _target, Action _callBack, SInteractionPayload _payload)
        {
            Func<CSpecialModification> factory = m_modFactories.GetValueOrNull(Type);
            if (factory == null)
            {
                // ReplaceTag puts the type into the message.
                throw new NotImplementedException("No modification factory found for {0}".ReplaceTag(Type));
            }
            
            // The target must be a unit. The callback goes to Apply, so the modification decides
            // when execution continues.
            var target = _target.TargetEntityInstance as ConcreteEntityUnit;
            factory().Apply(target, _callBack, ConcreteUnit, _payload);
        }

        protected override void ProcessGameActionInternal(ERequestedGameAction _action, Action _completeCallBack)
        {
            _completeCallBack.InvokeIfNotNull();
        }
        #endregion
    }
}
