/*
 * Builds a UI list with one entry per turn from the session's turn list on activation, then
 * listens on the event bus so that each turn progression re-highlights the entry for the current
 * turn. Registration follows filling and is undone on deactivation.
 */
using System;
using System.Collections.Generic;
using Game.Arena;
using UnityEngine;

namespace Game
{
    //////////////////////////////////////////////////////////////////////////
    public class CIngameTurnListComponent : CGuiLogicComponent, ISimpleSessionAccess, IEventBusListener
    {
        //
        // Fields
        //
        private CUITurnEntry[] m_uiEntries;
        private UiList m_entryList;

        
        //
        // Members
        //
        public CPlayerUnitBehaviour DataProvider { get; internal set; }

        
        //
        // CGuiLogicComponent
        //

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
            m_entryList = FindElement<UiList>("TurnList");
        }
        
        protected override void OnActivate()
        {
            base.OnActivate();
            var turnList = CSessionDataProviderTurn.GetTurnList(CSimpleSessionAccessProvider.Session(this));
            
            // fill 
            m_entryList.RemoveAllEntries();
            // The array is rebuilt on every activation, and its indices follow the turn list
            // order.
            m_uiEntries = new CUITurnEntry[turnList.Count];
            for (int i = 0; i < turnList.Count; ++i)
            {
                var entry = m_entryList.AddEntry() as CUITurnEntry;
                entry.Initialize(turnList[i]);
                m_uiEntries[i] = entry;
            }
            
            // Registering only after m_uiEntries is filled means OnIngameEvent never runs over an
            // unset array.
            this.RegisterToEventBus();
        }
        
        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            this.UnregisterFromEventBus();
        }
        
        // 
        // DRALAVIA specific members
        //

        private void OnModeChanged()
        {
            UpdateMode();
        }
        
        private void UpdateMode()
        {

        }
        
        //
        // IEventBusListener
        //
        public INGAME_EVENT GetEventsOfInterest()
        {
            // Turn progression is the only event requested, and it is the only one OnIngameEvent
            // handles.
            return INGAME_EVENT.GAME_TURN_PROGRESSED;
        }
        
        public void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
        {
            if (_event == INGAME_EVENT.GAME_TURN_PROGRESSED)
            {
                TurnDescriptor currentTurn = CSessionDataProviderTurn.GetCurrentTurn(CSimpleSessionAccessProvider.Session(this));
                // Every entry is set, true or false, so the previous highlight is cleared in the
                // same pass; each entry is compared to the current turn through Equals.
                CollectionExtensions.ForEach(m_uiEntries, _entry => { _entry.MarkHighlighted(_entry.Equals(currentTurn)); });
            }
        }
    }
}
