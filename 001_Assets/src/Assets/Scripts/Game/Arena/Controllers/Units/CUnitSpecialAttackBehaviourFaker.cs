/*
 * Special attack that creates a faker copy. Player units act at once; other units first have the
 * cameras reset and focused on the caster and target, and act 1.5 seconds later. With interaction
 * mode 1 the caster teleports to the target coordinate first; if it is dead afterwards, the entity
 * named by the payload string is destroyed and the callback fires without the attack. The attack
 * applies a faker modification to the target, plays the faker effect at the caster and at the
 * payload coordinate, and delays completion by one second. Use is refused while the caster's tile
 * holds an entity with PreventFaker.
 */
using System;
using Game.Data;
using Data.Arena;
using UnityEngine;

namespace Game.Arena
{
    public class CUnitSpecialAttackBehaviourFaker : CUnitSpecialAttackBehaviour, ISimpleSessionAccess
    {
        #region OVERRIDES

        /// <summary>
        /// if the unit needs to align itself first, than do the attack afterwards. If false, it will play the animation in place
        /// </summary>
        public override bool AlignUnitUpfront => false;

        #endregion

        #region MEMBERS

        SGridRange m_range;
        GridTileEventListener m_gridTileListener;

        #endregion

        public static CUnitSpecialAttackBehaviourFaker Create()
        {
            return new CUnitSpecialAttackBehaviourFaker();
        }

        CTileValidatorCombatMode m_tileValidatorCombatMode = new CTileValidatorCombatMode();

        #region PUBLIC API

        public CUnitSpecialAttackBehaviourFaker() : base(ESpecialAttackType.CREATE_FAKER) { }

        protected override void OnSpecialExecuted(STargetDesc _target, Action _completeCallBack, SInteractionPayload _payload)
        {
            var fakerModifier = CSpecialModificationFaker.Create();

            // Completion is deferred one second after the modification reports back.
            fakerModifier.Apply(_target.TargetEntityInstance as ConcreteEntityUnit, () => _completeCallBack.InvokeDelayed(1.0f), ConcreteUnit, _payload);

            CAdvHelper.PlayParticle(CGlobalAssetsProvider.Instance.FakerFx, null, ConcreteUnit.GridPos.ToWorldPos(ETileGridSnapPoint.MiddleCenter), Quaternion.identity);
            CAdvHelper.PlayParticle(CGlobalAssetsProvider.Instance.FakerFx, null, _payload.Coord.ToWorldPos(ETileGridSnapPoint.MiddleCenter), Quaternion.identity);
        }

        public override void ExecuteOn(STargetDesc _target, Action _callBack, SInteractionPayload _payload)
        {
            // Player units skip the camera focus and delay.
            if (ConcreteUnit.IsPlayerUnit)
            {
                ProcessAction(_target, _callBack, _payload);
            }
            else
            {
                this.UIController().ResetCameras();
                // Both the caster's tile and the target tile are framed by the cameras before
                // acting.
                SGridSpots dbgCoords = new SGridSpots();
                dbgCoords.Add(ConcreteUnit.GridPos);
                dbgCoords.Add(_target.TargetCoord);
                this.UIController().FocusTargets(dbgCoords);

                CTimerManager.Instance.AddTimer(string.Empty, 1.5f, _t =>
                {
                    ProcessAction(_target, _callBack, _payload);
                });
            }
        }

        private void ProcessAction(STargetDesc _target, Action _callBack, SInteractionPayload _payload)
        {
            // Only interaction mode 1 adds the teleport step; every other mode executes in place.
            if (_payload.InteractionMode == 1)
            {
                this.ActionController().RequestTeleportToTargetAction(ConcreteUnit, _target.TargetCoord)
                    .Process(() =>
                    {
                        // Death is checked after the teleport has finished.
                        if (!ConcreteUnit.IsDead)
                        {
                            base.ExecuteOn(_target, _callBack, _payload);
                        }
                        else
                        {
                            // The payload string is treated as an entity id; if it is null or
                            // empty, nothing is destroyed. The callback is invoked directly here,
                            // so it must not be null.
                            var id = _payload.StringValue;
                            if (id.NotNullOrEmpty())
                                this.EntityController().DestroyEntity(id);
                            _callBack();
                        }
                    });
            }
            else
            {
                base.ExecuteOn(_target, _callBack, _payload);
            }
        }

        #endregion

        #region OVERRIDES
        protected override void ProcessGameActionInternal(ERequestedGameAction _action, Action _completeCallBack)
        {
            _completeCallBack.InvokeIfNotNull();
        }

        public override bool CanBeUsedItself(bool _coolDownCheck = true)
        {
            // This check runs before the base checks, so PreventFaker blocks use even when
            // cooldown and block state would allow it.
            bool preventsFaker = this.GridController().HasEntityWithProperty(ConcreteUnit.GridPos, EEntityProperty.PreventFaker);
            if (preventsFaker)
            {
                return false;
            }
            return base.CanBeUsedItself(_coolDownCheck);
        }

        protected override int GetDamageValue()
        {
            return 0;
        }

        #endregion
    }
}
