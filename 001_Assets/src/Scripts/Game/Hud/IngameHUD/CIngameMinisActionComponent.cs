/*
 * HUD panel for choosing which mini to place, fed by a CBehaviourModeMiniPlacement. On activation
 * it subscribes to the provider, enables only the entries whose mini count is above zero,
 * preselects the first of them, and then syncs the selection and description to the provider's
 * selected mini. Clicking an entry asks the provider to select that mini, and the skip button ends
 * the phase unless the provider is paused.
 */
using System.Collections.Generic;
using Game.Arena;
using Game.Data;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class CIngameMinisActionComponent : CHUDComponent, IEventBusListener
	{
		/// <summary>
		/// Must be set before activation, because OnActivate subscribes to it; CIngameHUD assigns
		/// it just before SetActive.
		/// </summary>
		public CBehaviourModeMiniPlacement DataProvider { get; internal set; }

		private CGamepadSelectionGroup m_selectionGroup;
		private UiList m_entryList;
		private TextMeshProUGUI m_descLabel;

		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();
			m_selectionGroup = this.FindElement<CGamepadSelectionGroup>( "minies_selector", true );
			m_selectionGroup.FetchGroupItems( false, false );

			// The same "minies_selector" object serves as both the selection group and the list.
			m_entryList = this.FindElement<UiList>( "minies_selector", true );
			m_entryList.FetchEntries();

			m_descLabel = this.FindElement<TextMeshProUGUI>( "MiniDescTxt", true );
			m_entryList.OnEntryClicked += OnMiniClicked;
		}

		protected override void OnDeinitGuiElements()
		{
			base.OnDeinitGuiElements();
			m_entryList.OnEntryClicked -= OnMiniClicked;
		}

		private void OnMiniClicked( int _idx )
		{
			var miniEntry = m_entryList.GetEntry( _idx ) as CUIMiniSelectionEntry;
			DataProvider.SelectMini( miniEntry.ModifierType );
		}

		private void InitializeList()
		{
			int firstEnabled = -1;
			List<UiListEntry> entries = m_entryList.Entries;
			for ( int i = 0; i < entries.Count; i++ )
			{
				var entry = entries[i] as CUIMiniSelectionEntry;
				var modifierType = entry.ModifierType;
				int miniCount = DataProvider.GetMiniCount( modifierType );

				entry.Enable( miniCount > 0 );

				if ( firstEnabled == -1 && miniCount > 0 )
				{
					firstEnabled = i;
				}
			}

			// Stays -1 when no mini has a count above zero, and that value is then used as the
			// selection index.
			m_selectionGroup.SelectionIdx = firstEnabled;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			this.RegisterToEventBus();
			DataProvider.OnSelectedMiniChanged += OnMiniChanged;
			// Removing before adding keeps one pause subscription across repeated activations,
			// since OnDeactivate removes only the mini-changed handler.
			DataProvider.OnPauseChanged -= OnPauseChanged;
			DataProvider.OnPauseChanged += OnPauseChanged;

			InitializeList();
			UpdateMode();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			this.UnregisterFromEventBus();
			DataProvider.OnSelectedMiniChanged -= OnMiniChanged;
		}

		private void OnPauseChanged()
		{
			SetActive( !DataProvider.Paused );
		}

		private void OnMiniChanged( EMiniModifierType _newMini )
		{
			UpdateMode();
		}

		private void UpdateMode()
		{
			// Expects an entry for SelectedMini, because entry.Index is read below without a null
			// check.
			var entry = m_entryList.Find( _entry =>
			{
				var miniEntry = _entry as CUIMiniSelectionEntry;
				return miniEntry.ModifierType == DataProvider.SelectedMini;
			} );

			var miniData = CStaticDataManager.Instance.GetMiniData( DataProvider.SelectedMini );
			// The description text comes from the mini's loca id, with m_value inserted through
			// its tag.
			m_descLabel.text = LocaExtensionsDRALAVIA.LocalizeWithTag( miniData.m_descLocaId, miniData.m_value );

			m_selectionGroup.SelectionIdx = entry.Index;
		}

		public override void OnUGuiEvent( EventTriggerType _EventType, Selectable _Button )
		{
			base.OnUGuiEvent( _EventType, _Button );

			if ( DataProvider.Paused )
			{
				return;
			}

			if ( _Button.name.Equals( "BtnSkipMiniAction" ) )
			{
				DataProvider.EndPhase();
			}
		}

		public INGAME_EVENT GetEventsOfInterest()
		{
			return INGAME_EVENT.INPUT_LOCK_CHANGED;
		}

		public void OnIngameEvent( INGAME_EVENT _event, CEventBusParams _params )
		{
			// The group stays disabled while the action queue input lock is set.
			m_selectionGroup.EnableGroup( !CArenaInputManager.Instance.IsLockSet( EArenaInputLockReason.ACTION_QUEUE_ACTIVE ) );
		}
	}
}
