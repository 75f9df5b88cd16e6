/*
 * Special attack that puts the unit on watch. Activation registers a high-priority listener for
 * turn starts and tile entries on every tile of the unit's circular attack range, and sets
 * IsBlocked. The first living unit of another owner that triggers the listener ends the mode and
 * is attacked, and the tile event continues only after that attack. Unit death, teleport or an
 * upcoming move also end the mode. While the mode is active, IsBlocked keeps the special from
 * being used again.
 */
using Data.Arena;
using Game.Data;
using UnityEngine;
using System;

namespace Game.Arena
{
    public class CUnitSpecialAttackBehaviourCombatMode : CUnitSpecialAttackBehaviour, ISimpleSessionAccess
    {
        #region MEMBERS

        /// <summary>
        /// Stored so that Deactivate unregisters exactly the tiles Activate registered, even if the
        /// unit has moved since.
        /// </summary>
        SGridRange m_range;
        GridTileEventListener m_gridTileListener;

        #endregion

        public static CUnitSpecialAttackBehaviourCombatMode Create()
        {
            return new CUnitSpecialAttackBehaviourCombatMode();
        }
        #region PUBLIC API

        public CUnitSpecialAttackBehaviourCombatMode() : base(ESpecialAttackType.COMBAT_MODE) { }

        protected override void OnSpecialExecuted(STargetDesc _target, Action _completeCallBack, SInteractionPayload _payload)
        {
            Activate(_completeCallBack);
        }

        /// <summary>
        /// Passed to GetRange to decide which tiles belong to the watched range.
        /// </summary>
        CTileValidatorCombatMode m_tileValidatorCombatMode = new CTileValidatorCombatMode();

        public override void ExecuteOn(STargetDesc _target, Action _callBack, SInteractionPayload _payload)
        {
            // The base sets the cooldown and starts the attack; idle mode is switched on 0.3
            // seconds later.
            base.ExecuteOn(_target, _callBack, _payload);
            CTimerManager.Instance.AddTimer(string.Empty, 0.3f, t => ConcreteUnit.SetIdleMode(true));
        }

        void Activate(Action _completeCallBack)
        {
            // Activating while already blocked is treated as an error.
            if (IsBlocked)
            {
                "combat mode already active".ThrowException();
            }

            // The range is taken from the unit's current tile, between its minimum and maximum
            // attack range.
            m_range = this.GridController().GetRange(ConcreteUnit.GridPos,
                ConcreteUnit.MinAttackRange,
                ConcreteUnit.MaxAttackRange,
                m_tileValidatorCombatMode,
                ERangeType.Circular);

            m_gridTileListener = new GridTileEventListener()
            {
                Event = EGridTileEvent.CREATURE_STARTS_TURN | EGridTileEvent.CREATURE_ENTERED_TILE,
                OnTrigger = OnUnitEnteredAttackRange,
                Priority = GridTileEventPriority.HIGH,
            };

            ConcreteUnit.NotifyModificationListeners(EModificationFlags.COMBAT_MODE, true);
            this.GridController().RegisterTileEvent(m_range.Ranges, m_gridTileListener);
            IsBlocked = true;
            // Execution continues two seconds after the listener is registered.
            _completeCallBack.InvokeDelayed(2.0f);
        }
        
        void OnUnitEnteredAttackRange(Action _continue, SGridTileEventParams _params)
        {
            // The triggering unit may be missing. Missing, friendly and dead units just let the
            // event continue.
            var enemyCandidate = _params.m_unit;

            if (enemyCandidate && enemyCandidate.OwnerId != ConcreteUnit.OwnerId && !enemyCandidate.IsDead)
            {
                // The mode is ended first, then the attack is requested. The tile event's
                // continuation runs only when the attack action completes.
                Deactivate(() =>
                {
                    CTimerManager.Instance.AddTimer("", 0.3f, t => ConcreteUnit.SetIdleMode(false));

                    this.ActionController().RequestAttackEnemyAction(ConcreteUnit, enemyCandidate)
                        .Process(() => _continue.Invoke());
                });
            }
            else
            {
                _continue.Invoke();
            }
        }

        void Deactivate(Action _completeCallBack)
        {
            // When not blocked, the callback runs at once and nothing is unregistered, so repeated
            // death, teleport or move actions are harmless. When blocked, the callback is delayed
            // one second, and the COMBAT_MODE notification is sent before it runs.
            if (IsBlocked)
            {
                IsBlocked = false;
                this.GridController().UnregisterTileEvent(m_range.Ranges, m_gridTileListener);
                _completeCallBack.InvokeDelayed(1.0f);
                ConcreteUnit.NotifyModificationListeners(EModificationFlags.COMBAT_MODE, false);
            }
            else
            {
                _completeCallBack.InvokeIfNotNull();
            }
        }

        #endregion

        #region OVERRIDES

        protected override void ProcessGameActionInternal(ERequestedGameAction _action, Action _completeCallBack)
        {
            switch (_action)
            {
                case ERequestedGameAction.UNIT_DIED:                
                case ERequestedGameAction.UNIT_TELEPORT:
                case ERequestedGameAction.UNIT_ABOUT_TO_MOVE:
                    // Idle mode is turned off for these actions even when combat mode was not
                    // active.
                    ConcreteUnit.SetIdleMode(false);
                    Deactivate(_completeCallBack);
                    break;
                default:
                    _completeCallBack.InvokeIfNotNull();
                    break;
            }
        }

        protected override int GetDamageValue()
        {
            return 0;
        }

        #endregion
    }
}
