using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace UnityEngine.UI
{
    /// <summary>
    /// RequireComponent makes sure Awake can always fetch a TextAssignerFetcherDRALAVIA from this
    /// object.
    /// </summary>
    [RequireComponent(typeof(TextAssignerFetcherDRALAVIA))]
    /// <summary>
    /// extended buttons - if this item is active or not
    /// and sets visibility of backgrounds and texts
    /// </summary>
    public class ButtonDRALAVIA : Button
    {
        /// <summary>
        /// Locked and Marked feed ExtStateFromState. Locked takes priority over Marked, and both
        /// take priority over the selection state.
        /// </summary>
        private bool LockedVar = false;
        private bool MarkedVar = false;

        /// <summary>
        /// Raised at once on select. Otherwise it is raised from LateUpdate, at most once per
        /// frame, however many changes were queued in that frame.
        /// </summary>
        public event UnityEngine.Events.UnityAction OnDralaviaStateChange;

        public TextAssignerFetcherDRALAVIA TextAssigner;


        /// <summary>
        /// defines if a button is locked or not
        /// </summary>
        public bool Locked
        {
            get
            {
                return LockedVar;
            }

            set
            {
                // The transition runs only on a real change, before interactable is touched. When
                // locking, the button is still interactable at this point, so the early return in
                // DoStateTransition does not skip it.
                if (LockedVar != value)
                {
                    LockedVar = value;
                    DoStateTransition(currentSelectionState, false);
                }

                // Runs on every set, so Locked always ends up as the inverse of interactable.
                // Unlocking re-enables the button even if something else had disabled it.
                if (interactable == value)
                {
                    interactable = !value;
                }
            }
        }

        /// <summary>
        /// defines if a button is marked or not
        /// </summary>
        public bool Marked
        {
            get
            {
                return MarkedVar;
            }

            set
            {
                if (MarkedVar != value)
                {
                    MarkedVar = value;
                    DoStateTransition(currentSelectionState, false);
                }
                // The animator bool follows Marked only when the normal trigger is named "Mark"
                // and the controller declares a bool "Marked". The current value is compared first
                // so SetBool is not repeated.
                if (animator != null && animationTriggers.normalTrigger == "Mark" && HasParameterOfType("Marked", AnimatorControllerParameterType.Bool) && animator.GetBool("Marked") != MarkedVar)
                {
                    animator.SetBool("Marked", MarkedVar);
                }
            }
        }

        /// <summary>
        /// Linear scan of the controller parameters. Returns false when there is no animator.
        /// </summary>
        private bool HasParameterOfType(string name, AnimatorControllerParameterType type)
        {
            if (animator == null)
            {
                return false;
            }

            foreach (AnimatorControllerParameter p in animator.parameters)
            {
                if (p.type == type && p.name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsPointerOver { get; private set; }


        private ETransitionDRALAVIAState m_ExtState;
        private ETransitionDRALAVIAState ExtState
        {
            set
            {
                if (m_ExtState != value)
                {
                    m_ExtState = value;
                    // Only a real change queues the event, and it is raised later from LateUpdate.
                    m_bDoLateStateChangeInvoke = true;
                }
            }
        }

        public bool AutoSelectOnHighlight = true;

        private bool m_bDoLateStateChangeInvoke = false;

        /// <summary>
        /// Attaches a ButtonDRALAVIA to the button component - auto handling states that are inheritable
        /// sets interactability automatically!
        /// </summary>
        public List<TransitionDRALAVIA> DralaviaTransitions = new List<TransitionDRALAVIA>();
        
        /// <summary>
        /// Serialized to be assigned in inspector
        /// </summary>
		[SerializeField] private ImageDRALAVIA NewIcon;

        /// <summary>
        /// Bool used to store New Element image Display from edit in Serialized Fields
        /// </summary>
        private bool m_bNewActive = false;
        /// <summary>
        /// Get and Set bool used to assign the New Element image Display Value
        /// </summary>
        public bool NewActive
        {
            get { return m_bNewActive; }
            // Applies the icon state on every set, even when the value is unchanged.
            set
            {
                m_bNewActive = value;
                if (NewIcon != null)
                    NewIcon.gameObject.SetActive(m_bNewActive);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            TextAssigner = GetComponent<TextAssignerFetcherDRALAVIA>();
        }

        // Use this for initialization
        void Start()
        {
            base.Start();

            if (NewIcon != null)
            {
                // Applies a NewActive value set before Start. Without one, the icon is hidden.
                if (NewIcon.gameObject.active != m_bNewActive)
                    NewIcon.gameObject.SetActive(m_bNewActive);
            }

            // Sets the field directly, bypassing the ExtState setter, so startup does not queue a
            // state-change event.
            m_ExtState = ExtStateFromState(currentSelectionState);
        }

        private ETransitionDRALAVIAState ExtStateFromState(Selectable.SelectionState _state)
        {
            ETransitionDRALAVIAState _extState = ETransitionDRALAVIAState.None;
            if (Locked)
            {
                _extState = ETransitionDRALAVIAState.Locked;
            }
            else if (Marked)
            {
                _extState = ETransitionDRALAVIAState.Marked;
            }
            else
            {
                switch (_state)
                {
					// Selected has no extended state of its own and is shown as Normal.
					case Selectable.SelectionState.Normal:
					case Selectable.SelectionState.Selected:
					default:
						_extState = ETransitionDRALAVIAState.Normal;
                        break;
                    case Selectable.SelectionState.Highlighted:
						_extState = ETransitionDRALAVIAState.Highlighted;
                        break;
                    case Selectable.SelectionState.Pressed:
						_extState = ETransitionDRALAVIAState.Pressed;
                        break;
                    case Selectable.SelectionState.Disabled:
						_extState = ETransitionDRALAVIAState.Disabled;
                        break;
                }
            }

            return _extState;
        }

        #region Input extensions
        public override void OnPointerEnter(PointerEventData eventData)
        {
            IsPointerOver = true;
            base.OnPointerEnter(eventData);

            if (AutoSelectOnHighlight && interactable)
            {
                // Reselecting the object that is already selected does nothing in the EventSystem.
                // Clearing first makes OnSelect fire again on every hover.
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            IsPointerOver = false;
            base.OnPointerExit(eventData);
        }
        #endregion

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

			// At end of frame state could be potentially outdated if the selectable is deselected:
			if (OnDralaviaStateChange != null)
                OnDralaviaStateChange();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            
			// At end of frame state could be potentially outdated if the selectable is selected OR and input type got changed (EventSystem.current.currentSelectedGameObject):
            m_bDoLateStateChangeInvoke = true;
        }

        // sequenz aufgerufen wenn sich state ändern
        protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            // While the button is non-interactable, only Disabled gets through, so hover and press
            // visuals never show on a locked or disabled button.
            if (!interactable && state != Selectable.SelectionState.Disabled)
            {
                return;
            }

            base.DoStateTransition(state, instant);

            // The base tint still runs while the object is inactive, but the extended transitions
            // and ExtState are only updated while it is active in the hierarchy.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            ETransitionDRALAVIAState _extState = ExtStateFromState(state);

            // Null entries are skipped. Each transition gets this button as its parent so it can
            // inherit the tint colors.
            foreach (TransitionDRALAVIA Trans in DralaviaTransitions)
            {
                if (Trans != null)
                    Trans.ApplyState(_extState, this);
            }

            ExtState = _extState;
        }

        protected virtual void Update()
        {
            // Clears the selection when the button becomes non-interactable while selected, so
            // navigation does not stay on it. This only happens in play mode.
            if (!interactable && Application.isPlaying && gameObject.Equals(EventSystem.current.currentSelectedGameObject))
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        protected virtual void LateUpdate()
        {
            // Do the late state change invoke at the end of the frame:
            if (m_bDoLateStateChangeInvoke)
            {
                // The flag is cleared before invoking, so a handler that changes the state again
                // queues a new invoke for the next frame.
                m_bDoLateStateChangeInvoke = false;
                if (OnDralaviaStateChange != null)
                    OnDralaviaStateChange();
            }
        }
    }
}
