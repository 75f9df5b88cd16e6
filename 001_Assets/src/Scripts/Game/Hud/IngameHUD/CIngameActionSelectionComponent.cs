/*
 * Drives the in-game action bar, whose three entries map to the move, attack and special modes of
 * a player unit behaviour. Assigning DataProvider moves the mode and pause handlers and the
 * event-bus listener to the new provider, binds each entry, then shows or hides the bar from the
 * pause state. Button events become mode changes, phase end, a passive special trigger or a
 * selection focus, and a tutorial GUI lock can veto mode changes. Input-lock events from the bus
 * enable or disable the selection group.
 */
using System.Collections.Generic;
using Game.Arena;
using Game.Hud;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class CIngameActionSelectionComponent : CHUDComponent, IEventBusListener
	{
		private CGamepadSelectionGroup m_selectionGroup;
		private CPlayerUnitBehaviour m_dataProvider;

		/// <summary>
		/// Index i pairs with the i-th selection group item and the i-th UI entry, so this order
		/// sets each entry's data and the mode chosen by sibling index.
		/// </summary>
		private EBehaviourMode[] m_entryModeOrder =
			new EBehaviourMode[] { EBehaviourMode.Move, EBehaviourMode.Attack, EBehaviourMode.Special };

		private List<CUIActionSelectionEntry> m_uiEntries = new List<CUIActionSelectionEntry>( 3 );

		public CPlayerUnitBehaviour DataProvider
		{
			get { return m_dataProvider; }
			internal set
			{
				// Unsubscribing from the old provider keeps its events from reaching this bar
				// after the swap.
				if ( m_dataProvider != null )
				{
					DataProvider.OnModeChanged -= OnModeChanged;
					DataProvider.OnPauseChanged -= OnPauseChanged;
				}
				else
				{
					this.UnregisterFromEventBus();
				}

				m_dataProvider = value;

				if ( m_dataProvider != null )
				{
					for ( int i = 0; i < m_uiEntries.Count; i++ )
					{
						m_uiEntries[i].SetDataProvider( DataProvider.GetBehaviourMode( m_entryModeOrder[i] ) );
					}

					this.RegisterToEventBus();
					DataProvider.OnModeChanged += OnModeChanged;
					// Removing before adding leaves exactly one pause subscription, even if the
					// handler was already attached.
					DataProvider.OnPauseChanged -= OnPauseChanged;
					DataProvider.OnPauseChanged += OnPauseChanged;
				}

				// Also runs for a null provider, which hides the bar through SetActive(false).
				OnPauseChanged();
			}
		}

		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();

			m_selectionGroup = this.FindElement<CGamepadSelectionGroup>( "action_selection_entries", true );

			// Assumes the group has at least as many items as there are modes in m_entryModeOrder.
			for ( int i = 0; i < m_entryModeOrder.Length; i++ )
			{
				var groupItem = m_selectionGroup.GetGroupItem( i );
				CUIActionSelectionEntry uiEntry = groupItem.GetComponent<CUIActionSelectionEntry>();
				m_uiEntries.Add( uiEntry );
			}
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			UpdateMode();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		private void OnPauseChanged()
		{
			SetActive( DataProvider != null && !DataProvider.IsPaused );
		}

		private void OnModeChanged()
		{
			UpdateMode();
			OnPauseChanged();
		}

		private void UpdateMode()
		{
			EBehaviourMode activeMode = DataProvider.Mode;
			// IndexOf gives -1 for a mode outside the three, which keeps the old selection index
			// and disables the group.
			int foundMeIdx = m_entryModeOrder.IndexOf( activeMode );

			if ( foundMeIdx >= 0 )
			{
				m_selectionGroup.SelectionIdx = foundMeIdx;
			}

			m_selectionGroup.EnableGroup( foundMeIdx != -1 );
		}

		public override void OnUGuiEvent( EventTriggerType _EventType, Selectable _Button )
		{
			base.OnUGuiEvent( _EventType, _Button );

			if ( DataProvider.IsPaused )
			{
				return;
			}

			// Direct children of the group map by sibling index into m_entryModeOrder, so their
			// order in the hierarchy must match it.
			if ( _Button.transform.parent == m_selectionGroup.transform )
			{
				int index = _Button.transform.GetSiblingIndex();
				OnChangeModeRequest( m_entryModeOrder[index] );
			}
			else if ( _Button.name.Equals( "BtnSkip" ) )
			{
				DataProvider.EndPhase();
			}
			else if ( _Button.name.Equals( "ActivatePassiveSpecialBtn" ) )
			{
				DataProvider.NotifyActionTriggeredByGui();
			}
			else if ( _Button.name.Equals( "BtnCenter" ) )
			{
				DataProvider.FocusSelection();
			}
		}

		private void OnChangeModeRequest( EBehaviourMode _mode )
		{
			// Picking Special while already in Special skips the tutorial check. Otherwise, under
			// a GUI lock, the change needs a lock exception for "action_selection_entries", and
			// Special also needs that exception to allow Special. A rejected request calls
			// UpdateMode to restore the selection.
			if ( !( _mode == EBehaviourMode.Special && DataProvider.Mode == EBehaviourMode.Special ) )
			{
				if ( CTutorialManager.Instance.IsInputLockSet( CTutorialManager.ETutorialInputLockLayer.LOCK_GUI ) )
				{
					var exception = CTutorialManager.Instance.GetLockExceptionByControlName( CTutorialManager.ETutorialInputLockLayer.LOCK_GUI, "action_selection_entries" );

					if ( exception == null || ( _mode == EBehaviourMode.Special && exception.m_allowedArenaAction != EBehaviourMode.Special ) )
					{
						UpdateMode();
						return;
					}
				}
			}

			DataProvider.ChangeMode( _mode );
		}

		public override void OnUGuiButtonEvent( EventTriggerType _EventType, Selectable _Button, string _Identifier )
		{
			base.OnUGuiButtonEvent( _EventType, _Button, _Identifier );
		}

		public INGAME_EVENT GetEventsOfInterest()
		{
			return INGAME_EVENT.INPUT_LOCK_CHANGED;
		}

		public void OnIngameEvent( INGAME_EVENT _event, CEventBusParams _params )
		{
			// The group stays disabled while the action queue input lock is set.
			m_selectionGroup.EnableGroup( !CArenaInputManager.Instance.IsLockSet( EArenaInputLockReason.ACTION_QUEUE_ACTIVE ) );
			OnPauseChanged();
		}
	}
}
