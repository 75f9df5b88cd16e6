/*
 * Adds a value label and an extended visual state to the standard slider. DoStateTransition maps
 * each base selection state to an extended state and pushes it to every non-null entry in
 * DralaviaTransitions. Locked takes precedence over Marked, and both take precedence over the
 * pointer or selection state. A change of extended state schedules one OnDralaviaStateChange call
 * in LateUpdate, while selection raises it at once. Separately, Update watches the value and
 * rewrites ValueText when it moves.
 */
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class SliderDRALAVIA : Slider
	{
		// Options
		public Text ValueText;
		/// <summary>
		/// Decimal places shown in ValueText; zero or less shows the value truncated to a whole
		/// number.
		/// </summary>
		public Int32 Digits;

		public Boolean AutoSelectOnHighlight = true;	// wen selected on higlight
		public List<TransitionDRALAVIA> DralaviaTransitions = new List<TransitionDRALAVIA>();
		// ---------------------------------------

		// Internal
		private Single LastValue = Single.MaxValue;
		private Boolean LockedVar = false;
		private Boolean MarkedVar = false;

		public event UnityAction OnDralaviaStateChange;
		private ETransitionDRALAVIAState m_ExtState = ETransitionDRALAVIAState.None;
		/// <summary>
		/// Set when the extended state changes or on deselection; LateUpdate clears it and raises
		/// the event, so several changes in one frame give one call.
		/// </summary>
		private Boolean m_bDoLateStateChangeInvoke = false;

		public Boolean Locked
		{
			get
			{
				return this.LockedVar;
			}
			set
			{
				if(this.LockedVar != value)
				{
					this.LockedVar = value;
					DoStateTransition(currentSelectionState, false);
				}
				// Keeps interactable opposite to Locked: locking disables input and unlocking
				// enables it again.
				if(this.interactable == value)
				{
					this.interactable = !value;
				}
			}
		}
		public Boolean Marked
		{
			get
			{
				return this.MarkedVar;
			}
			set
			{
				if(this.MarkedVar != value)
				{
					this.MarkedVar = value;
					DoStateTransition(currentSelectionState, false);
				}
			}
		}

		private ETransitionDRALAVIAState ExtState 
		{ 
			set
			{
				if(m_ExtState != value)
				{
					m_ExtState = value;
					m_bDoLateStateChangeInvoke = true;
				}
			}
		 }


		// Functions ***********************************************************
		private void Start()
		{
			// Written to the field rather than the ExtState setter, so the starting state raises
			// no event.
			m_ExtState = ExtStateFromState(currentSelectionState);
		}

		private ETransitionDRALAVIAState ExtStateFromState(SelectionState _state)
		{
			ETransitionDRALAVIAState newExtState = ETransitionDRALAVIAState.None;

			// check locked
			if (Locked)
				newExtState = ETransitionDRALAVIAState.Locked;
			else if (Marked)
				newExtState = ETransitionDRALAVIAState.Marked;
			else
			{
				// Selected falls to Normal, so a merely selected slider looks idle to the
				// transitions.
				switch (_state)
				{
				case SelectionState.Highlighted:
					newExtState = ETransitionDRALAVIAState.Highlighted;
					break;
				case SelectionState.Pressed:
					newExtState = ETransitionDRALAVIAState.Pressed;
					break;
				case SelectionState.Disabled:
					newExtState = ETransitionDRALAVIAState.Disabled;
					break;
				case SelectionState.Normal:
				case SelectionState.Selected:
				default:
					newExtState = ETransitionDRALAVIAState.Normal;
					break;
				}
			}

			return newExtState;
		}

		public override void OnPointerEnter(PointerEventData eventData)
		{
			base.OnPointerEnter(eventData);

			// do hightling
			if (AutoSelectOnHighlight && interactable)
			{
				// Clearing first makes the next call select this object anew even if it was
				// already selected, so OnSelect and its event run on each pointer entry.
				EventSystem.current.SetSelectedGameObject(null);
				EventSystem.current.SetSelectedGameObject(this.gameObject);
			}
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);

			if (OnDralaviaStateChange != null)
				OnDralaviaStateChange();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			base.OnDeselect(eventData);

			m_bDoLateStateChangeInvoke = true;
		}

		protected override void DoStateTransition(SelectionState state, Boolean instant)
		{
			base.DoStateTransition(state, instant);

			// get our extended state
			ETransitionDRALAVIAState extState = ExtStateFromState(state);

			// use tranisitions list to switch transition types
			foreach (TransitionDRALAVIA transition in DralaviaTransitions)
				if (transition != null)
					transition.ApplyState(extState, this);

			this.ExtState = extState;
		}

		public virtual void Update()
		{
			// LastValue starts at Single.MaxValue, so the first Update fills the label unless the
			// value is exactly that maximum.
			if (LastValue != this.value)
			{
				UpdateValue();
				LastValue = this.value;
			}
		}

		protected virtual void LateUpdate()
		{
			if (m_bDoLateStateChangeInvoke)
			{
				m_bDoLateStateChangeInvoke = false;

				if (OnDralaviaStateChange != null)
					OnDralaviaStateChange();
			}
		}

		protected void UpdateValue()
		{
			if (this.ValueText == null)
				return;

			// Example: value 3.7 shows "3" with Digits 0 and "3.70" with Digits 2 via format "F2";
			// the separator follows the current culture.
			if (Digits <= 0)
				this.ValueText.text = ((Int32)this.value).ToString();
			else
			{
				String format = "F" + Digits.ToString();
				this.ValueText.text = this.value.ToString(format);
			}
		}
	}
}
