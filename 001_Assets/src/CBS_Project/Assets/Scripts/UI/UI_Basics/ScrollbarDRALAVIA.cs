using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scrollbar version of ButtonDRALAVIA, with the same Locked and Marked priority. It adds an
    /// optional value text and has no animator or hover tracking.
    /// </summary>
    public class ScrollbarDRALAVIA : Scrollbar
    {
        private bool LockedVar = false;
        private bool MarkedVar = false;

        public event UnityEngine.Events.UnityAction OnDralaviaStateChange;

        /// <summary>
        /// Text component, which displays the slider value. By default this includes no decimal places, but it could be changed via Digits property
        /// </summary>
        public Text ValueText;
        /// <summary>
        /// Number of decimal places to show in ValueText
        /// </summary>
        public int Digits = 0;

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
                if (LockedVar != value)
                {
                    LockedVar = value;
                    // Runs before interactable changes, so the extended state reflects the new
                    // lock right away.
                    DoStateTransition(currentSelectionState, false);
                }

                // Runs on every set, keeping interactable the inverse of Locked.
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
            }
        }

        /// <summary>
        /// Written only through the setter below, which queues OnDralaviaStateChange for LateUpdate
        /// on a real change.
        /// </summary>
        private ETransitionDRALAVIAState m_ExtState;
        private ETransitionDRALAVIAState ExtState
        {
            set
            {
                if (m_ExtState != value)
                {
                    m_ExtState = value;
                    m_bDoLateStateChangeInvoke = true;
                }
            }
        }

        public bool AutoSelectOnHighlight = true;

        private bool m_bDoLateStateChangeInvoke = false;

        /// <summary>
        /// Attaches a ButtonDRALAVIA to the ScrollbarDRALAVIA component - auto handling states that are inheritable
        /// sets interactability automatically!
        /// </summary>
        public List<TransitionDRALAVIA> DralaviaTransitions = new List<TransitionDRALAVIA>();

        // Use this for initialization
        void Start()
        {
            // Sets the field directly so startup does not queue a state-change event.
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
            base.OnPointerEnter(eventData);

            if (AutoSelectOnHighlight && interactable)
            {
                // Clearing first makes reselecting the current object fire OnSelect again.
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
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
            // Unlike the button, extended transitions are applied for every state, whether or not
            // the scrollbar is interactable or active.
            base.DoStateTransition(state, instant);

            ETransitionDRALAVIAState _extState = ExtStateFromState(state);

            foreach (TransitionDRALAVIA Trans in DralaviaTransitions)
            {
                if (Trans != null)
                    Trans.ApplyState(_extState, this);
            }

            ExtState = _extState;
        }

        /// <summary>
        /// Scrollbar values stay within 0 to 1, so the MaxValue start makes the first Update always
        /// write the text.
        /// </summary>
        private float LastValue = float.MaxValue;
        
        public virtual void Update()
        {
            // Polls the value each frame instead of subscribing to a value-change event.
            if (LastValue != value)
            {
                UpdateValue();
                LastValue = value;
            }
        }

        protected virtual void LateUpdate()
        {
            // Do the late state change invoke at the end of the frame:
            if (m_bDoLateStateChangeInvoke)
            {
                // Cleared before invoking, so a handler that changes state queues the event for
                // the next frame.
                m_bDoLateStateChangeInvoke = false;
                if (OnDralaviaStateChange != null)
                    OnDralaviaStateChange();
            }
        }

        protected void UpdateValue()
        {
            if (ValueText == null)
            {
                return;
            }
            // With no decimal places the value is truncated, so 0.75 shows "0" and only exactly 1
            // shows "1".
            if (Digits <= 0)
            {
                ValueText.text = ((int)value).ToString();
                return;
            }

            // With Digits 2 the format is "F2", so 0.75 shows "0.75" using the current culture's
            // decimal separator.
            string format = "F" + Digits.ToString();
            ValueText.text = value.ToString(format);
        }
    }
}
