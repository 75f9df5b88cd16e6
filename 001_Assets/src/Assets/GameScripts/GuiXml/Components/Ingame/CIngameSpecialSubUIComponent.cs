/*
 * Shows only the child of the HUD root whose name matches the data provider's GUI root name, and
 * passes uGUI events to that provider under the name of the control that sent them. DataProvider
 * must be set before activation, because OnActivate reads it without a null check. OnUGuiEvent
 * drops events while DataProvider is missing.
 */
using System;
using Game.Arena;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class CIngameSpecialSubUIComponent : CHUDComponent
    {
        //
        // Get/Set
        //
        public CBehaviourModePlugin DataProvider { get; internal set; }
        
        //
        // DRALAVIA
        //
       
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
        }
        
        protected override void OnActivate()
        {
            base.OnActivate();

            for (int i = 0; i < RootElement.childCount; ++i)
            {
                Transform child = RootElement.GetChild(i);
                // The name match is exact and case-sensitive, so if no child matches, every child
                // ends up hidden.
                bool active = child.name.Equals(DataProvider.GuiRootName);
                child.gameObject.SetActive(active);
            }
        }
        
        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        
        public override void OnUGuiEvent(EventTriggerType _EventType, Selectable _Button)
        {
            base.OnUGuiEvent(_EventType, _Button);
            if (DataProvider == null)
            {
                return;
            }
            
            DataProvider.OnGuiInputReceived(_Button.name);
        }
    }
}
