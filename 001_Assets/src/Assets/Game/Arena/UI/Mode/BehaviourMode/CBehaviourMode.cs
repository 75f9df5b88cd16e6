
/*
 * Base for arena interaction modes. It owns a per-tile state grid sized to the arena, a pause
 * state driven by a set of blocking layers, and action-budget callbacks passed in through
 * Initialize. Activate resets the grid, resumes interaction unless a tutorial lock holds it,
 * registers for bus events and announces the mode change. Deactivate pauses, unregisters and
 * clears all layers. Subclasses paint tiles with SetVirtualTiles or SetTarget, spend actions with
 * TryConsumeAction and report completion through NotifyModeActionDone. Pausing clears the grid and
 * turns off cursor and free cam, and resuming turns them back on.
 */
namespace Game.Arena
{
    public abstract class CBehaviourMode : ISimpleSessionAccess, IEventBusListener
    {
        /// <summary>
        /// Layers combine as bits, and interaction resumes only when every bit is cleared. For
        /// example, Default|Tutorial is 3, and clearing Default leaves 2, so the mode is still
        /// paused.
        /// </summary>
        [System.Flags]
        public enum EInteractionBlockLayer
        {
            None = 0,
            Default = 1 << 0,
            Tutorial = 1 << 1
        }

        private EInteractionBlockLayer m_interActionBlocks;

        protected CGridContainer<CGridTileStateBehaviourMode> m_gridStates;

        /// <summary>
        /// These hold the last cursor and free-cam flags passed to ContinueInteraction, reused when
        /// a tutorial block lifts.
        /// </summary>
        private bool m_activateCursor;
        private bool m_activateFreeCam;

        public abstract EBehaviourMode Mode { get; }

        public event System.Action OnDataChanged;
        public event System.Action OnModeActionDone;
        public event System.Action OnPauseChanged;

        public bool Locked { get; protected set; }

        /// <summary>
        /// Starts true from the constructor. The setter is private, and a subclass may override the
        /// getter, which changes how the pause and resume checks below behave.
        /// </summary>
        public virtual bool Paused { get; private set; }

        /// <summary>
        /// The action's own check is consulted first. Then group NONE gives true, UNUSABLE gives
        /// false, and any other group, such as ATTACK, needs a budget above zero.
        /// </summary>
        public bool CanBeUsed
        {
            get
            {
                if (CanActionBeUsedItself(true) == false)
                {
                    return false;
                }

                switch (ConsumeActionGroupType)
                {
                    case EActionGroupType.NONE:
                        {
                            return true;
                        }

                    case EActionGroupType.UNUSABLE:
                        {
                            return false;
                        }

                    default:
                        {
                            return HasActionBudget();
                        }
                }
            }
        }

        public CGridContainer<CGridTileStateBehaviourMode> GridStates
        {
            get { return m_gridStates; }
        }

        /// <summary>
        /// May be null. Activate and FocusSelection check it before use.
        /// </summary>
        protected ConcreteEntityUnit CurrentUnit { get; private set; }
        protected System.Func<EActionGroupType, bool> ActionConsumer { get; private set; }
        protected System.Func<EActionGroupType, int> ActionBudgetGetter { get; private set; }

        /// <summary>
        /// Starting paused makes the first ContinueInteraction in Activate a real transition, which
        /// turns on cursor and free cam and fires OnPauseChanged.
        /// </summary>
        protected CBehaviourMode()
        {
            UnityEngine.Vector2Int gridDims = ArenaGridHelper.GetGridDimensions();
            m_gridStates = new CGridContainer<CGridTileStateBehaviourMode>(
                gridDims.x,
                gridDims.y,
                true);
            Paused = true;
        }

        /// <summary>
        /// A mode whose ConsumeActionGroupType is not NONE needs a consumer here, since
        /// TryConsumeAction invokes it without a null check. A null budget getter counts as an
        /// unlimited budget.
        /// </summary>
        public virtual void Initialize(ConcreteEntityUnit _currentUnit = null, System.Func<EActionGroupType, bool> _actionConsumer = null, System.Func<EActionGroupType, int> _actionBudgetGetter = null)
        {
            ActionConsumer = _actionConsumer;
            ActionBudgetGetter = _actionBudgetGetter;
            CurrentUnit = _currentUnit;
        }

        /// <summary>
        /// Pausing runs before the layer bits are cleared, so the grid, cursor and free cam are
        /// shut off. The mode then stays paused with no layers set, ready for the next Activate.
        /// </summary>
        public virtual void Deactivate()
        {
            PauseInteraction(EInteractionBlockLayer.Default);
            EventBusExtensions.UnregisterFromEventBus(this);
            m_interActionBlocks = EInteractionBlockLayer.None;
        }

        public virtual void Activate()
        {
            m_gridStates.ResetStates();
            // The Tutorial layer is set before continuing, so the Default release below leaves the
            // mode paused until the tutorial lock lifts.
            if (CArenaInputManager.Instance.IsLockSet(EArenaInputLockReason.TUTORIAL_ACTION))
            {
                PauseInteraction(EInteractionBlockLayer.Tutorial);
            }

            ContinueInteraction();
            EventBusExtensions.RegisterToEventBus(this);

            if (CurrentUnit)
            {
                EventBusExtensions.Dispatch(
                    INGAME_EVENT.INTERACTION_MODE_CHANGED,
                    CurrentUnit.m_staticData.m_entityId);
            }
            else
            {
                EventBusExtensions.Dispatch(INGAME_EVENT.INTERACTION_MODE_CHANGED);
            }
        }

        protected CArenaSession Session
        {
            get { return CArenaSession.Instance; }
        }

        /// <summary>
        /// Group NONE succeeds without calling the consumer, and otherwise the consumer decides.
        /// OnDataChanged and PLAYER_CONSUMED_ACTION fire only on success.
        /// </summary>
        protected bool TryConsumeAction()
        {
            if (ConsumeActionGroupType == EActionGroupType.NONE || ActionConsumer.Invoke(ConsumeActionGroupType))
            {
                if (OnDataChanged != null)
                {
                    OnDataChanged();
                }
                EventBusExtensions.Dispatch(INGAME_EVENT.PLAYER_CONSUMED_ACTION);
                return true;
            }

            return false;
        }

        public virtual void OnRetrigger()
        {
        }

        /// <summary>
        /// Runs in this order: the static unit-behaviour notice, then local listeners, then the bus
        /// event.
        /// </summary>
        protected void NotifyModeActionDone(EPlayerAction _doneAction)
        {
            CPlayerUnitBehaviour.NotifyActionDone(_doneAction);
            if (OnModeActionDone != null)
            {
                OnModeActionDone();
            }

            EventBusExtensions.Dispatch(INGAME_EVENT.INTERACTION_MODE_DONE);
        }

        /// <summary>
        /// Without a unit nothing happens, and the callback is not called either. Otherwise the
        /// mode pauses on the Default layer while the camera focuses. With _continueAfterFocus
        /// false, the caller must resume later.
        /// </summary>
        internal void FocusSelection(bool _continueAfterFocus = true, System.Action _callBack = null)
        {
            if (!CurrentUnit)
            {
                return;
            }

            PauseInteraction();
            CSimpleSessionAccessProvider.UIController(this).FocusGridTile(CurrentUnit.GridPos, () =>
            {
                if (_callBack != null)
                {
                    _callBack();
                }

                if (_continueAfterFocus)
                {
                    ContinueInteraction();
                }
            });

        }

        /// <summary>
        /// Clearing first replaces the whole painting. Passing false paints a second range over the
        /// first, and the later call wins on shared tiles. Listeners are notified once per call.
        /// </summary>
        protected void SetVirtualTiles(
            ICoordCollection _coordCollection,
            EBehaviourGridTileState _targetState,
            bool _doClearUpfront = true,
            bool _markAsInteractable = true)
        {
            if (_doClearUpfront)
            {
                m_gridStates.ResetStates();
            }

            m_gridStates.ForEachInCollection(_coordCollection, (_state, _coord) =>
            {
                _state.State = _targetState;
                _state.ValidInteractionTarget = _markAsInteractable;
            });

            m_gridStates.NotifyChanged();
        }

        /// <summary>
        /// Always clears the grid, so only the target tile ends up painted.
        /// </summary>
        protected void SetTarget(
            global::Data.Arena.STargetDesc _target,
            EBehaviourGridTileState _targetState,
            bool _markAsInteractable = true)
        {
            m_gridStates.ResetStates();
            CGridTileStateBehaviourMode stateTarget = m_gridStates.GetTile(_target.TargetCoord);
            stateTarget.State = _targetState;
            stateTarget.ValidInteractionTarget = _markAsInteractable;
            m_gridStates.NotifyChanged();
        }

        protected void ResetGridStates()
        {
            m_gridStates.ResetStates();
            m_gridStates.NotifyChanged();
        }

        /// <summary>
        /// Invalid coordinates return false without touching the grid.
        /// </summary>
        internal bool IsGridPosInteractable(SGridCoord selectedGridPos)
        {
            if (!selectedGridPos.IsValid)
            {
                return false;
            }

            return m_gridStates.GetTile(selectedGridPos).ValidInteractionTarget;
        }

        protected abstract void OnReset();

        public void Reset()
        {
            OnReset();
        }

        /// <summary>
        /// The layer bit is added even when already paused, so each layer needs its own release.
        /// Only the first pause clears the grid, hides cursor and free cam and fires
        /// OnPauseChanged.
        /// </summary>
        protected virtual void PauseInteraction(EInteractionBlockLayer _blockedByLayer = EInteractionBlockLayer.Default)
        {
            m_interActionBlocks |= _blockedByLayer;
            if (!Paused)
            {
                Paused = true;
                ResetGridStates();
                Session.UIController.ActivateCursor(false, false);
                Session.UIController.ActivateFreeCam(false);
                OnPauseChanged.InvokeIfNotNull();
            }
        }

        /// <summary>
        /// Clears only the given layer and stores the flags even when the mode stays paused.
        /// Returns true only on a change from paused to running; for example, with Default and
        /// Tutorial set, releasing Default returns false.
        /// </summary>
        protected virtual bool ContinueInteraction(bool _activateCursor = true, bool _activateFreeCam = true, EInteractionBlockLayer _deblockLayer = EInteractionBlockLayer.Default)
        {
            m_interActionBlocks &= ~_deblockLayer;
            m_activateCursor = _activateCursor;
            m_activateFreeCam = _activateFreeCam;
            if (Paused && m_interActionBlocks == EInteractionBlockLayer.None)
            {
                Paused = false;
                Session.UIController.ActivateCursor(_activateCursor);
                Session.UIController.ActivateFreeCam(_activateFreeCam);
                OnPauseChanged.InvokeIfNotNull();
                return true;
            }

            return false;
        }

        public virtual int CanBeUsedInXRounds()
        {
            return 0;
        }

        public bool HasActionBudget()
        {
            // A null getter means no budget limit. Otherwise the count for the mode's group must
            // be above zero.
            return ActionBudgetGetter == null || ActionBudgetGetter.Invoke(ConsumeActionGroupType) > 0;
        }

        public virtual bool IsActionBlocked()
        {
            return false;
        }

        public virtual bool CanActionBeUsedItself(bool _includeCooldownCheck = true)
        {
            return true;
        }

        public virtual void NotifyActionTriggeredByGui()
        {
        }

        /// <summary>
        /// The default NONE means no action is consumed, so CanBeUsed rests on
        /// CanActionBeUsedItself alone.
        /// </summary>
        protected virtual EActionGroupType ConsumeActionGroupType
        {
            get { return EActionGroupType.NONE; }
        }

        public virtual bool ActionTriggeredByGui
        {
            get { return false; }
        }

        public virtual INGAME_EVENT GetEventsOfInterest()
        {
            return INGAME_EVENT.INPUT_LOCK_CHANGED | INGAME_EVENT.TUTORIAL_STATE_CHANGED;
        }

        /// <summary>
        /// Reacts to tutorial state changes and to input-lock changes whose int value is the
        /// tutorial-action reason. Other lock changes are ignored.
        /// </summary>
        public virtual void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
        {
            if (_event.HasFlag(INGAME_EVENT.TUTORIAL_STATE_CHANGED) || (_event.HasFlag(INGAME_EVENT.INPUT_LOCK_CHANGED) && _params != null && (EArenaInputLockReason)_params.intValue == EArenaInputLockReason.TUTORIAL_ACTION))
            {
                // While the tutorial dialog shows, a running mode pauses on the Tutorial layer.
                // Otherwise a paused mode releases that layer with the stored cursor and free-cam
                // flags, but stays paused if Default is still set.
                bool blockedByTutorial = CTutorialManager.Instance.TutorialState == CTutorialManager.ETutorialState.TUTORIAL_DIALOG;
                if (!Paused && blockedByTutorial)
                {
                    PauseInteraction(EInteractionBlockLayer.Tutorial);
                }

                // allow to continue if tutorial action lock was released
                else if (Paused && !blockedByTutorial && !CArenaInputManager.Instance.IsLockSet(EArenaInputLockReason.TUTORIAL_ACTION))
                {
                    ContinueInteraction(m_activateCursor, m_activateFreeCam, EInteractionBlockLayer.Tutorial);
                }
            }
        }
    }
}
