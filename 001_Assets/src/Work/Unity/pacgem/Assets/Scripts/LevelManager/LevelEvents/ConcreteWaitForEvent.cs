/*
 * Level event that stays open until a chosen game condition occurs. The conditions include a phase
 * starting or completing, a unit's turn starting, an AI or player action finishing, a trigger
 * being handled, an entity changing state, or a plain in-game event. Execute picks a handler from
 * m_type. Most handlers register an event bus listener that checks the condition, unregisters
 * itself and calls CallComplete. Several handlers share IsUnitConditionMet, which restricts the
 * match to one creature when m_entityId is set.
 */
using static Data.Arena.ArenaEvents;
using Game.Arena;
using Game;
using static Game.CTypes;
using UnityEngine;
using DRALAVIA;

namespace Assets.LevelManager.LevelEvents
{
    internal class ConcreteWaitForEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {

        new public WaitForEvent DataPro { get { return base.DataPro as WaitForEvent; } set { base.DataPro = value; } }


        public override void Execute()
        {
            // A type not listed here registers nothing, so such an event can only complete through
            // the check below.
            switch (this.DataPro.m_type)
            {
                case WaitForEvent.WaitForType.PlayerGetsControl:
                    HandleWaitPlayerGetsControl();
                    break;
                case WaitForEvent.WaitForType.PlayerUnitTurnStarts:
                case WaitForEvent.WaitForType.AIUnitTurnStarts:
                    HandleWaitUnitTurnStarts();
                    break;
                case WaitForEvent.WaitForType.PhaseStarted:
                    HandleWaitPhaseEvent(_started: true);
                    break;
                case WaitForEvent.WaitForType.PhaseCompleted:
                    HandleWaitPhaseEvent(_started: false);
                    break;
                case WaitForEvent.WaitForType.TriggerHandled:
                    HandleWaitTriggerHandled();
                    break;
                case WaitForEvent.WaitForType.AIUnitActionDone:
                    HandleWaitAiUnitActionDone();
                    break;
                case WaitForEvent.WaitForType.PlayerUnitActionDone:
                    HandleWaitPlayerUnitActionDone();
                    break;
                case WaitForEvent.WaitForType.EntityChangedState:
                    HandleWaitEntityStateChanged();
                    break;
                case WaitForEvent.WaitForType.BlockedDamage:
                    HandleWaitIngameEvent(INGAME_EVENT.BLOCKED_DAMAGE);
                    break;
                case WaitForEvent.WaitForType.GateClosed:
                    HandleWaitIngameEvent(INGAME_EVENT.GATE_CLOSED);
                    break;
                case WaitForEvent.WaitForType.SpikeTriggered:
                    HandleWaitIngameEvent(INGAME_EVENT.SPIKE_TRIGGERED);
                    break;
            }

            // With PlayOtherTimelineOnEvent and m_continueWhileWait set, the event completes at
            // once. Any listener registered above stays in place and still calls CallComplete when
            // its event arrives.
            if (this.DataPro.m_behaviour == WaitForEvent.WaitForEventBehaviour.PlayOtherTimelineOnEvent && this.DataPro.m_continueWhileWait)
            {
                CallComplete();
            }
        }

        /// <summary>
        /// Completes on any occurrence of the given event, with no filter on its parameters.
        /// </summary>
        private void HandleWaitIngameEvent(INGAME_EVENT _event)
        {
            CEventBus.Instance.RegisterListener(_event, (_params) =>
            {
                this.CallComplete();
            }, true);
        }

        private void HandleWaitEntityStateChanged()
        {
            // Declaring the listener before assigning it lets the handler unregister itself once
            // the match occurs.
            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.ENTITY_CHANGED_STATE, (_params) =>
            {
                // Only a state change whose string parameter equals m_entityId completes the wait.
                if (_params.stringValue.Equals(this.DataPro.m_entityId))
                {
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        private void HandleWaitAiUnitActionDone()
        {
            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.AI_ACTION_DONE, (_params) =>
            {
                // Requires the unit condition to hold, the parameters to be of the AI action type,
                // and the done action to equal m_aiAction. Any other AI action leaves the listener
                // waiting.
                if (this.IsUnitConditionMet() && _params is CEventBusParamsAiAction && ((CEventBusParamsAiAction)_params).DoneAction == this.DataPro.m_aiAction)
                {
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        private void HandleWaitPlayerUnitActionDone()
        {
            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.PLAYER_ACTION_DONE, (_params) =>
            {
                // Mirrors the AI handler, using player action parameters and m_playerAction.
                if (this.IsUnitConditionMet() && _params is CEventBusParamsPlayerAction && ((CEventBusParamsPlayerAction)_params).DoneAction == this.DataPro.m_playerAction)
                {
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        private void HandleWaitTriggerHandled()
        {
            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.TRIGGER_HANDLED, (_params) =>
            {
                string _trigger = _params.stringValue;
                // Here m_entityId holds the trigger's identifier, compared against the event's
                // string parameter.
                if (this.DataPro.m_entityId.Equals(_trigger))
                {
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        private void HandleWaitPhaseEvent(bool _started)
        {
            Game.IEventBusListener _listener = null;
            INGAME_EVENT _event = _started ? INGAME_EVENT.PHASE_STARTED : INGAME_EVENT.PHASE_COMPLETED;
            _listener = CEventBus.Instance.RegisterListener(_event, (_params) =>
            {
                CEventBusParamsPhase _data = _params as CEventBusParamsPhase;
                // An m_round of -1 matches any round. For example, with m_round 2 and
                // PHASE_STARTED, the wait completes only when round 2's phase of type m_phaseType
                // starts.
                if ((DataPro.m_round == -1 || this.DataPro.m_round == _data.Round) && this.DataPro.m_phaseType.Equals(_data.PhaseType))
                {
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        private void HandleWaitUnitTurnStarts()
        {
            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.UNIT_TURN_STARTS, (_params) =>
            {
                bool _playerPhaseActive = CSimpleSessionAccessProvider.PhaseController(this).IsPlayersTurn();
                // Matches when the requested side equals whose turn it is. AIUnitTurnStarts during
                // the player's turn gives false == true, so the listener keeps waiting.
                if (((this.DataPro.m_type == WaitForEvent.WaitForType.PlayerUnitTurnStarts) == _playerPhaseActive) &&
                    this.IsUnitConditionMet())
                {
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        /// <summary>
        /// An empty m_entityId matches any unit. Otherwise the condition holds only during the
        /// CREATURES phase while that entity is the current unit.
        /// </summary>
        private bool IsUnitConditionMet()
        {
            string _condition = this.DataPro.m_entityId;
            if (_condition.NullOrEmpty())
            {
                return true;
            }

            CPhase _currentPhase = CSimpleSessionAccessProvider.PhaseController(this).CurrentPhase;
            if (_currentPhase.PhaseType != EPhaseType.CREATURES)
            {
                return false;
            }

            // This cast relies on the phase type test above to reach the current unit.
            ConcreteEntityUnit _currentUnit = (_currentPhase as CPhaseCreatureActions).GetCurrentUnit();
            if (!_currentUnit)
            {
                return false;
            }

            if (_currentUnit.EntityId.Equals(_condition))
            {
                return true;
            }

            return false;
        }

        private void HandleWaitPlayerGetsControl()
        {
            // Control counts as gained when the unit condition holds, it is the player's turn and
            // no arena input lock is set. If all of this is already true, the event completes
            // without registering a listener.
            if (this.IsUnitConditionMet() && CSimpleSessionAccessProvider.PhaseController(this).IsPlayersTurn() && !CArenaInputManager.Instance.IsAnyLockSet())
            {
                this.CallComplete();
            }
            else
            {
                Game.IEventBusListener _listener = null;
                // A single listener is registered for both events, combined as flags. Each time it
                // is called, it re-evaluates the same three conditions.
                _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.INPUT_LOCK_CHANGED | INGAME_EVENT.INTERACTION_MODE_CHANGED, (_params) =>
                {
                    if (this.IsUnitConditionMet() && CSimpleSessionAccessProvider.PhaseController(this).IsPlayersTurn() && !CArenaInputManager.Instance.IsAnyLockSet())
                    {
                        _listener.UnregisterFromEventBus();
                        this.CallComplete();
                    }
                });
            }
        }
    }
}
