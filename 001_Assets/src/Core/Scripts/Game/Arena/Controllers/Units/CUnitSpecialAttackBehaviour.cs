/*
 * Base for a unit's special attack. It holds the static attack data looked up by type, cooldown
 * counters and a blocked flag, and leaves damage, execution and game-action handling to
 * subclasses. ExecuteOn plays the unit's special attack with the subclass's damage value and then
 * calls OnSpecialExecuted. The usability checks combine block state, cooldown, the target rule and
 * whether the modification can be received. Game actions first count down the cooldown at turn
 * start and then go to the subclass.
 */
using Data.Arena;
using Game.Data;
using System;
using UnityEngine;

namespace Game.Arena
{
    public abstract class CUnitSpecialAttackBehaviour
    {
        #region PROPERTIES

        public CSpecialAttackData SpecialAttackData { get; private set; }
        public ConcreteEntityUnit ConcreteUnit { get; set; }
        public int Cooldown { get; private set; }
        /// <summary>
        /// Holds the cooldown before the most recent turn-start decrement, or the full cooldown
        /// just set by ExecuteOn.
        /// </summary>
        public int LastCooldown { get; private set; }
        public SInteractionPayload InteractionPayload { get; private set; }
        public int CooldownMax => SpecialAttackData.m_cooldown;
        /// <summary>
        /// Subclasses set this while an effect is active; CanBeUsedItself refuses whenever it is
        /// true.
        /// </summary>
        public bool IsBlocked { get; protected set; }
        public ESpecialAttackType Type { get; private set; }
        public ESpecialAttackTargetType TargetType => SpecialAttackData.m_target;

        /// <summary>
        /// if the unit needs to align itself first, than do the attack afterwards. If false, it will play the animation in place
        /// </summary>
        public virtual bool AlignUnitUpfront
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region CONSTRUCTORS

        public CUnitSpecialAttackBehaviour(ESpecialAttackType _type)
        {
            Type = _type;
            // Data is looked up by type alone.
            SpecialAttackData = CStaticDataManager.Instance.GetSpecialAttackData(_type);
            Cooldown = 0;
            IsBlocked = false;
        }

        #endregion

        #region PUBLIC API

        public virtual void ProcessGameAction(ERequestedGameAction _action, Action _callBack)
        {
            if (_action == ERequestedGameAction.START_UNITS_TURN)
            {
                // Example: a cooldown of 2 becomes 1 with LastCooldown 2. At 0 it stays 0.
                LastCooldown = Cooldown;
                Cooldown = Mathf.Max(0, Cooldown - 1);
            }

            ProcessGameActionInternal(_action, _callBack);
        }

        public virtual void ExecuteOn(STargetDesc _target, Action _callBack, SInteractionPayload _payload)
        {
            // The damage value is computed before the call, and OnSpecialExecuted becomes the
            // callback of DoSpecialAttack. The cooldown is set as soon as DoSpecialAttack returns,
            // so with m_cooldown 3 the special is usable again after three START_UNITS_TURN
            // actions.
            ConcreteUnit.DoSpecialAttack(_target, () => OnSpecialExecuted(_target, _callBack, _payload), GetDamageValue());
            Cooldown = SpecialAttackData.m_cooldown;
            LastCooldown = Cooldown;
            InteractionPayload = _payload;
        }

        public virtual bool CanBeUsedItself(bool _coolDownCheck = true)
        {
            if (IsBlocked)
                return false;

            if (_coolDownCheck && Cooldown > 0)
                return false;

            // A modification applied to the caster itself must be acceptable to the caster.
            if (SpecialAttackData.m_modification != EModificationFlags.NONE && 
                SpecialAttackData.AppliedToSelf && 
                !ConcreteUnit.CanUnitReceiveModifier(SpecialAttackData.m_modification, EModifierSource.SPECIAL_ATTACK))
                return false;

            return true;
        }

        public bool CanBeUsedOnTarget(ConcreteEntityUnit _target)
        {
            // Always includes the cooldown check.
            if (!CanBeUsedItself())
                return false;

            // UNIT_ENEMY targets must have a different owner. Every other target type accepts only
            // the caster itself.
            if (TargetType == ESpecialAttackTargetType.UNIT_ENEMY)
            {
                if (!(_target.OwnerId != ConcreteUnit.OwnerId))
                    return false;
            }
            else
            {
                if (_target != ConcreteUnit)
                    return false;
            }

            // For enemy targets, the target must be able to receive the modification.
            if (SpecialAttackData.m_modification != EModificationFlags.NONE && 
                TargetType == ESpecialAttackTargetType.UNIT_ENEMY && 
                !_target.CanUnitReceiveModifier(SpecialAttackData.m_modification, EModifierSource.SPECIAL_ATTACK)
            )
                return false;

            return true;
        }

        #endregion

        #region ABSTRACT

        protected abstract void ProcessGameActionInternal(ERequestedGameAction _action, Action _completeCallBack);
        protected abstract void OnSpecialExecuted(STargetDesc _target, Action _callBack, SInteractionPayload _payload);
        protected abstract int GetDamageValue();

        #endregion
    }
}
