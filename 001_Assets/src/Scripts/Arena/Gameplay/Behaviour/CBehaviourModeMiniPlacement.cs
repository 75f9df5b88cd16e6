/*
 * Lets the player choose a mini type and apply it to a unit on the grid. Selecting a mini looks up
 * its static data, collects its valid targets and marks their tiles. Submitting the cursor on a
 * marked tile that holds a unit consumes an action, lowers the parent phase's count of that mini
 * by one and requests the mini action, reporting EPlayerAction.MINI when it finishes. Pausing
 * hides the minis HUD; resuming shows it again and refreshes the tile marks.
 */
using System;
using Game.Data;
using Data.Arena;
using UnityEngine;
using System.Diagnostics;

namespace Game.Arena {
	
	public class CBehaviourModeMiniPlacement : CBehaviourMode
	{
		private CPhaseMiniCreatureActions m_parentPhase;
		private EMiniModifierType m_selectedMini;

		public EMiniModifierType SelectedMini {
			get { return m_selectedMini; }
			// Setting the same value does nothing; a change refreshes the tile marks first, then
			// raises OnSelectedMiniChanged.
			private set {
				if(m_selectedMini == value)
					return;
				
				m_selectedMini = value;
				OnSelectedMiniChangedInternal();
				OnSelectedMiniChanged.InvokeIfNotNull(m_selectedMini);
			}
		}

		public event Action<EMiniModifierType> OnSelectedMiniChanged;


		public override EBehaviourMode Mode
		{
			get { return EBehaviourMode.MiniPlacement; }
		}

		private void OnSelectedMiniChangedInternal()
		{
			UpdateState();
		}

		/// <summary>
		/// Reused target buffer that UpdateState fills for the selected mini.
		/// </summary>
		private STargetCollection m_targetCache = new STargetCollection();

		public CBehaviourModeMiniPlacement(CPhaseMiniCreatureActions _parentPhase)
		{
			this.m_parentPhase = _parentPhase;
		}

		public override void Activate()
		{
			base.Activate();
		}

		public override void Deactivate()
		{
			base.Deactivate();
		}

		protected override void PauseInteraction(EInteractionBlockLayer _blockedByLayer = EInteractionBlockLayer.Default)
		{
			base.PauseInteraction(_blockedByLayer);
			CIngameHUD.CurrentInstance.DeActivateMinisHud();
		}
		
		protected override bool ContinueInteraction(bool _activateCursor = true, bool _activateFreeCam = true, EInteractionBlockLayer _deblockLayer = EInteractionBlockLayer.Default)
		{
			var success = base.ContinueInteraction(_activateCursor, _activateFreeCam, _deblockLayer);
			if(success){
				CIngameHUD.CurrentInstance.ActivateMinisHud(this);	
				UpdateState();
			}
			
			return success;
		}

		public int GetMiniCount(EMiniModifierType miniType)
		{
			return m_parentPhase.GetMiniCount(miniType);
		}

		private void UpdateState()
		{
			var miniData = CStaticDataManager.Instance.GetMiniData(SelectedMini);
			CSessionDataProviderMinis.GetTargetsForMini(CSimpleSessionAccessProvider.Session(this), m_targetCache, miniData);

			// Minis aimed at own units mark tiles as own buff; any other target type marks them as
			// aggressive.
			var stateToSet = miniData.m_targetType == EMiniTargetType.UNIT_OWN ? EBehaviourGridTileState.ACTIVE_BUFF_OWN : EBehaviourGridTileState.ACTIVE_AGRESSIVE;
			SetVirtualTiles(m_targetCache, stateToSet, true, true);
		}

		protected override void OnReset()
		{
		}

		public override INGAME_EVENT GetEventsOfInterest()
		{
			return base.GetEventsOfInterest() | INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT;
		}

		public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
		{
			base.OnIngameEvent(_event, _params);

			if(_event.HasFlag(INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT)){
				// A tile left at NONE was not marked by UpdateState, so only marked tiles accept a
				// submit.
				if(_params != null  &&  _params.coordValue.IsValid  &&  GridStates.GetTile(_params.coordValue).State != EBehaviourGridTileState.NONE) {
					var coord = _params.coordValue;
					var unit = CSessionDataProviderAttack.GetUnitOnPosition(Session, coord, true);
					
					if(unit != null  &&  TryConsumeAction()) {
						PauseInteraction();
						
						// The count drops before the mini action is requested, not after it
						// completes.
						m_parentPhase.AdjustMinis(SelectedMini, -1);
						
						Session
							.ActionController
							.RequestMiniAction(SelectedMini, unit)
							.Process(() => NotifyModeActionDone(EPlayerAction.MINI));
					}
				}
			}
		}
		
		internal void SelectMini(EMiniModifierType _modifierType)
		{
			SelectedMini = _modifierType;
		}

		internal void EndPhase()
		{
			m_parentPhase.EndPhase();
		}
	}

}
