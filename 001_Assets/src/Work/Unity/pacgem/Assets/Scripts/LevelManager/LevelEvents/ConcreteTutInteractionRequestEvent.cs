/*
 * Tutorial level event that waits for the player to perform one requested interaction: selecting a
 * grid position or an entity, pressing a named control, or choosing a creature action. Each
 * handler registers a lock exception with the tutorial manager so the required input stays
 * allowed, then registers an event bus listener. When the matching event arrives, the listener
 * removes the exception, unregisters itself and completes the event.
 */
using static Data.Arena.ArenaEvents;

using UnityEngine;

using Game;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteTutInteractionRequestEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {
        new public TutInteractionRequestEvent DataPro { get { return base.DataPro as TutInteractionRequestEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            TutInteractionRequestEvent.EInteractionRequest _request = this.DataPro.m_interaction;
            switch (_request)
            {
                case TutInteractionRequestEvent.EInteractionRequest.SelectGridPos:
                    SGridCoord _targetCoord = CSimpleSessionAccessProvider.GridController(this).GetPositionCoord(DataPro.m_position);
                    HandleSelectGridPos(_targetCoord);
                    break;
                case TutInteractionRequestEvent.EInteractionRequest.SelectEntity:
                    // An entity request is reduced to that entity's grid position and then handled
                    // like a grid selection.
                    ConcreteEntity _target = CSimpleSessionAccessProvider.EntityController(this).GetEntity(DataPro.m_position);
                    HandleSelectGridPos(_target.GridPos);
                    break;
                case TutInteractionRequestEvent.EInteractionRequest.SkipTurn:
                    HandleControlInvocation("BtnSkip");
                    break;
                case TutInteractionRequestEvent.EInteractionRequest.ConfirmFaker:
                    HandleControlInvocation("BtnConfirmFaker");
                    break;
                case TutInteractionRequestEvent.EInteractionRequest.SelectCreatureAction:
                    HandleSelectCreatureAction();
                    break;
                // Request kinds not listed here complete immediately and leave nothing waiting.
                default:
                    this.CallComplete();
                    break;
            }
        }

        private void HandleSelectCreatureAction()
        {
            // If the required interaction mode is already active, the player has nothing left to
            // do, so no lock exception or listener is set up.
            if (CSimpleSessionAccessProvider.PhaseController(this).CurrentPhase.InteractionMode == this.DataPro.m_creatureAction)
            {
                this.CallComplete();
            }
            else
            {
                // The exception targets the action selection control and carries the allowed
                // action. The switch below adds the name of the entry to highlight; other actions
                // leave that name unset.
                CInputLockException _lockException = new CInputLockException()
                {
                    m_controlName = "action_selection_entries",
                    m_allowedArenaAction = this.DataPro.m_creatureAction
                };

                switch (this.DataPro.m_creatureAction)
                {
                    case EBehaviourMode.Move:
                        _lockException.m_highlightControlName = "ActionSelectMove";
                        break;
                    case EBehaviourMode.Attack:
                        _lockException.m_highlightControlName = "ActionSelectAttack";
                        break;
                    case EBehaviourMode.Special:
                        _lockException.m_highlightControlName = "ActionSelectSpecial";
                        break;
                }
                
                CTutorialManager.Instance.SetLockException(
                    CTutorialManager.ETutorialInputLockLayer.LOCK_GUI,
                    _lockException
                    );

                // The listener variable is declared before it is assigned so the lambda can
                // capture it and unregister itself.
                Game.IEventBusListener _listener = null;
                _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.INTERACTION_MODE_CHANGED, (_params) =>
                {
                    // Changes to other modes are ignored. Only reaching the requested mode removes
                    // the exception and completes the event.
                    if (CSimpleSessionAccessProvider.PhaseController(this).CurrentPhase.InteractionMode == this.DataPro.m_creatureAction)
                    {
                        CTutorialManager.Instance.RemoveLockException(CTutorialManager.ETutorialInputLockLayer.LOCK_GUI, _lockException);
                        _listener.UnregisterFromEventBus();
                        this.CallComplete();
                    }
                });
            }
        }

        /// <summary>
        /// Allows only the named GUI control, and completes once CONTROL_TRIGGERED reports that
        /// exact name, for example "BtnSkip" for SkipTurn.
        /// </summary>
        private void HandleControlInvocation(string _controlName)
        {
            CInputLockException _lockException = new CInputLockException()
            {
                m_controlName = _controlName
            };

            CTutorialManager.Instance.SetLockException(
                CTutorialManager.ETutorialInputLockLayer.LOCK_GUI,
                _lockException
                );

            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.CONTROL_TRIGGERED, (_params) =>
            {
                if (_params.stringValue.Equals(_controlName))
                {
                    CTutorialManager.Instance.RemoveLockException(CTutorialManager.ETutorialInputLockLayer.LOCK_GUI, _lockException);
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }

        private void HandleSelectGridPos(SGridCoord _targetCoord)
        {
            // A pointer marker is instantiated under the object tagged 3DUILayer and placed at the
            // tile's middle-center world position, marking the target tile.
            GameObject _3DLayer = GameObject.FindGameObjectWithTag("3DUILayer");
            GameObject _posMarker = CGlobalAssetsProvider.Instance.GridTilePointer.Instantiate(_3DLayer.transform);
            _posMarker.transform.position = _targetCoord.ToWorldPos(Data.Arena.ETileGridSnapPoint.MiddleCenter);

            // Only this coordinate is exempted on the arena grid lock layer.
            CInputLockException _lockException = new CInputLockException()
            {
                m_gridCoord = _targetCoord
            };

            CTutorialManager.Instance.SetLockException(
                CTutorialManager.ETutorialInputLockLayer.LOCK_ARENA_GRID,
                _lockException
                );

            Game.IEventBusListener _listener = null;
            _listener = CEventBus.Instance.RegisterListener(INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT, (_params) =>
            {
                // Submissions on other tiles are ignored. The matching submission removes the
                // exception, destroys the marker and unregisters the listener before completing.
                if (_params.coordValue.Equals(_targetCoord))
                {
                    CTutorialManager.Instance.RemoveLockException(CTutorialManager.ETutorialInputLockLayer.LOCK_ARENA_GRID, _lockException);

                    _posMarker.Destroy();
                    _listener.UnregisterFromEventBus();
                    this.CallComplete();
                }
            });
        }
    }
}
