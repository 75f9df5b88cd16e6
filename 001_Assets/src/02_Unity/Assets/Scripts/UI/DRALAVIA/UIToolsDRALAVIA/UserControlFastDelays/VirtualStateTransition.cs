/*
 * Drives a list of TransitionDRALAVIA visuals from a state that belongs to no selectable. Every
 * frame, Update reapplies the State value. When bFetchSelectFromChildButtons is set, it instead
 * applies Highlighted if the event system's current selection is one of childButtons, and Normal
 * otherwise. Awake runs the same step once so the look is set before the first frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VirtualStateTransition : MonoBehaviour
    {
        public Boolean bFetchSelectFromChildButtons = false;
        public Button[] childButtons = new Button[0];
        public List<TransitionDRALAVIA> DralaviaTransitions = new List<TransitionDRALAVIA>();
        
        private ETransitionDRALAVIAState transitionState = ETransitionDRALAVIAState.Normal;

        public ETransitionDRALAVIAState State
        {
            get
            {
                return transitionState;
            }
            set
            {
                if(transitionState != value)
                {
                    transitionState = value;
                    DoTransition(transitionState, true);
                }
            }
        }

        void Awake()
        {
            Update();
        }

        private void Update()
        {
            // Without an event system nothing is applied that frame.
            if(EventSystem.current == null)
                return;

            // In this mode State is shown as set; in child mode State is ignored.
            if(!bFetchSelectFromChildButtons)
            {
                DoTransition(transitionState, true);
                return;
            }

            GameObject go = EventSystem.current.currentSelectedGameObject;
            ETransitionDRALAVIAState extState = ETransitionDRALAVIAState.Normal;

            if(go != null)
                foreach(Button child in childButtons)
                    if(go.Equals(child.gameObject))
                        extState = ETransitionDRALAVIAState.Highlighted;

            DoTransition(extState, true);
        }

        private void DoTransition(ETransitionDRALAVIAState state, Boolean instant)
        {
            // Inactive objects are skipped, and transitions receive null in place of a selectable.
            if(!gameObject.activeInHierarchy)
                return;

            // use tranisitions list to switch transition types
            foreach(TransitionDRALAVIA transition in DralaviaTransitions)
                if(transition != null)
                    transition.ApplyState(state, null);
        }
    }
}
