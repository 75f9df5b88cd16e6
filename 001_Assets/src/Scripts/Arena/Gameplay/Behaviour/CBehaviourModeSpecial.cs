/*
 * Handles a unit's special attack, where the special's target type decides the flow. Enemy
 * specials mark a circular range and take the enemy on the submitted tile. Self specials target
 * the unit itself and fire from the GUI or by retrigger. Local-range specials mark path-reachable
 * placement tiles and target a coordinate. Every trigger goes through TriggerAction, which hands
 * off to a plugin registered for the special type when one exists; ExecuteAction then consumes an
 * ATTACK-group action and requests the special. When the request finishes, interaction resumes and
 * EPlayerAction.SPECIAL is reported.
 */
using System;
using System.Diagnostics;
using Game.Data;
using Data.Arena;
using DRALAVIA;
using UnityEngine.UI;

namespace Game.Arena {
	
	public class CBehaviourModeSpecial : CBehaviourMode
	{
		private CTileValidatorAttack m_tileValidatorAttack = new CTileValidatorAttack(false, false);
		private CTileValidatorAttack m_tileValidatorAttackRangeInticator = new CTileValidatorAttack(true, false);
		
		private CTileValidatorFakerPlacement m_tileValidatorUnitLocal = new CTileValidatorFakerPlacement(true);
		private CTileValidatorMoveThroughFaker m_tileValidatorMoveThrough = new CTileValidatorMoveThroughFaker(false);
		/// <summary>
		/// Plugins keyed by special type; the constructor registers only CREATE_FAKER.
		/// </summary>
		private System.Collections.Generic.Dictionary<ESpecialAttackType, CBehaviourModePlugin> m_specialAttackPlugins;

		public override EBehaviourMode Mode
		{
			get { return EBehaviourMode.Special; }
		}

		private CTimerManager.STimer m_activationTimer;
		/// <summary>
		/// Stays false until two updates after a self-targeted special is activated; OnRetrigger
		/// does nothing while it is false.
		/// </summary>
		private bool m_allowRetrigger;

		public override void Activate()
		{
			base.Activate();
			
			/// <hotfix>
			/// workarounding botw's input bug, when re-entering special attack behaviour with an active mouse hover, it can happen that the affected tile doesn't release again when moving off the mouse
			/// solving with a delayed activation where only to retrigger is allowed when hovering over the unit again
			
			m_allowRetrigger = false;
			
			if(UnitSpecialBehaviour.TargetType == ESpecialAttackTargetType.UNIT_OWN) {
				m_activationTimer = CTimerManager.Instance.AddWaitForUpdates(string.Empty, 2, OnDelayedActivation);
			}
			
			if(UnitSpecialBehaviour.TargetType == ESpecialAttackTargetType.UNIT_OWN  &&  SwitchingOptionsDRALAVIA.FetchInputType() == SwitchingOptionsDRALAVIAInputType.Keyboard  &&  Game.Input.InputHandler.PlayerInput.LastInputWasMouse()) {
				FocusSelection(false, () => TriggerAction(CurrentUnit.AsTarget));
			}
			
			/// </hotfix>
		}

		private void OnDelayedActivation(CTimerManager.STimer _timer)
		{
			// If the mode was paused during those two updates, retrigger stays off.
			if(Paused)
				return;

			m_allowRetrigger = true;
		}

		public override void Deactivate()
		{
			base.Deactivate();
			
			/// <hotfix>
			m_allowRetrigger = false;
			
			// Removes the activation timer if one was created.
			if(m_activationTimer != null){
				CTimerManager.Instance.RemoveTimer(m_activationTimer);
			}
			/// </hotfix>
		}

		private void ExtractRange()
		{
			if(CanBeUsed){
				var targetType = UnitSpecialBehaviour.TargetType;
				var currPos = CurrentUnit.GridPos;
				var data = CurrentUnit.SpecialAttackBehaviour.SpecialAttackData;

				switch(targetType)
				{
					case ESpecialAttackTargetType.UNIT_ENEMY:
					{
						// Two circular ranges over the same min and max distance. The indicator
						// validator's range is marked passive first, then the attack validator's
						// range is marked ACTIVE_SPECIAL.
						var rangeInicator = Session.GridController.GetRange(currPos, data.m_minRange, data.m_maxRange, m_tileValidatorAttackRangeInticator, ERangeType.Circular);
						var ranges = Session.GridController.GetRange(currPos, data.m_minRange, data.m_maxRange, m_tileValidatorAttack, ERangeType.Circular);
						
						SetVirtualTiles(rangeInicator, EBehaviourGridTileState.ACTIVE_PASSIVE_SPECIAL, true, false);
						SetVirtualTiles(ranges, EBehaviourGridTileState.ACTIVE_SPECIAL, false, true);
						break;
					}
					case ESpecialAttackTargetType.UNIT_OWN:
					{
						// A self special needs no range; only the unit's own tile is set as the
						// target.
						var target = new STargetDesc();
						target.SetCoord(currPos);
						SetTarget(target, EBehaviourGridTileState.ACTIVE_SPECIAL, true);
						break;
					}
					case ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE:
					{
						// Placement tiles are path-based like movement; tiles that pass the faker
						// move-through validator are painted as ACTIVE_PASSIVE_SPECIAL afterwards.
						var ranges = Session.GridController.GetRange(currPos, data.m_minRange, data.m_maxRange, m_tileValidatorUnitLocal, ERangeType.PathBased);
						
						SGridSpots throughTiles = default;
						foreach(var range in ranges.Ranges){
							if(m_tileValidatorMoveThrough.Validate(range)){
								throughTiles.Add(range);
							}
						}

						SetVirtualTiles(ranges, EBehaviourGridTileState.ACTIVE_SPECIAL, true, true);
						if(throughTiles.IsValid){
							SetVirtualTiles(throughTiles, EBehaviourGridTileState.ACTIVE_PASSIVE_SPECIAL, false, false);		
						}
						break;
					}
				}
			}
			else{
				ResetGridStates();
			}
		}

		protected override bool ContinueInteraction(bool _activateCursor = true, bool _activateFreeCam = true, EInteractionBlockLayer _deblockLayer = EInteractionBlockLayer.Default)
		{
			// The cursor and free camera are turned on only for specials that need a tile picked;
			// for self specials the camera focuses the unit's tile instead.
			var cursorFocus = UnitSpecialBehaviour.TargetType == ESpecialAttackTargetType.UNIT_ENEMY  ||  UnitSpecialBehaviour.TargetType == ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE;
			var success = base.ContinueInteraction(cursorFocus, cursorFocus, _deblockLayer);
			
			if(success){
				if(!cursorFocus){
					CSimpleSessionAccessProvider.UIController(this).FocusGridTile(CurrentUnit.GridPos, null, 3f);	
				}
				ExtractRange();
			}

			return success;
		}
		
		public override void OnRetrigger()
		{
			base.OnRetrigger();

			// Re-selecting the mode fires the self special, but only when not paused and after the
			// activation delay has passed.
			if(!Paused && m_allowRetrigger) TriggerAction(CurrentUnit.AsTarget);
		}

		/// <summary>
		/// With a plugin, interaction is paused and the plugin runs a UI_SPECIAL_EXECUTION step.
		/// SKIP_GAME_ACTION resumes interaction without acting, and any other result executes with
		/// the plugin's payload. Without a plugin, the special executes at once with a default
		/// payload.
		/// </summary>
		private void TriggerAction(STargetDesc _receiver)
		{
			var pluginKey = CurrentUnit.SpecialAttackBehaviour.Type;
			CBehaviourModePlugin plugin;
			m_specialAttackPlugins.TryGetValue(pluginKey, out plugin);

			if(plugin != null) {
				PauseInteraction();
				plugin.BehaviourMode = this;
				plugin.SelectedTarget = _receiver;
				
				plugin.RequestAction(ERequestedGameAction.UI_SPECIAL_EXECUTION, (_result, _payload) => {
					if(_result == ERequestedGameActionResults.SKIP_GAME_ACTION) {
						ContinueInteraction();
					}
					else{
						ExecuteAction(_receiver, _payload);					
					}
				});
			}
			else {
				ExecuteAction(_receiver);	
			}
		}
		
		
		private void ExecuteAction(STargetDesc _receiver, SInteractionPayload _payload = default)
		{
			// Nothing happens for an invalid receiver or when no action can be consumed.
			if(_receiver.IsValid){
				if(TryConsumeAction()){
					PauseInteraction();
					Session.ActionController.RequestSpecialAction(CurrentUnit, _receiver, _payload)
						.Process(
							() =>
							{
								ContinueInteraction();
								NotifyModeActionDone(EPlayerAction.SPECIAL);
							});
				}
			}
		}

		public override void NotifyActionTriggeredByGui()
		{
			base.NotifyActionTriggeredByGui();
			TriggerAction(CurrentUnit.AsTarget);
		}

		public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
		{
			base.OnIngameEvent(_event, _params);

			if(_event.HasFlag(INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT)){
				// Only submits on ACTIVE_SPECIAL tiles count; passive indicator tiles are ignored.
				if(_params != null  &&  _params.coordValue.IsValid  &&  GridStates.GetTile(_params.coordValue).State == EBehaviourGridTileState.ACTIVE_SPECIAL) {
					var coord = _params.coordValue;
					var target = default(STargetDesc);
					
					switch(UnitSpecialBehaviour.TargetType)
					{
						case ESpecialAttackTargetType.UNIT_ENEMY:
							// Enemy specials target the enemy entity on the tile, self specials
							// target the unit, and local-range specials target the raw coordinate.
							target.SetEntity(CSessionDataProviderAttack.GetEnemyUnitOnPosition(Session, coord));
							break;
						case ESpecialAttackTargetType.UNIT_OWN:
							target.SetEntity(CurrentUnit);
							break;
						case ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE:
							target.SetCoord(coord);
							break;
						default:
							"unknown unit target type {0}".ReplaceTag(UnitSpecialBehaviour.TargetType).ThrowException();
							break;
					}
					
					TriggerAction(target);
				}
			}
		}

		public override INGAME_EVENT GetEventsOfInterest()
		{
			return base.GetEventsOfInterest() | INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT;
		}

		/// <summary>
		/// Reports the special's current cooldown as the number of rounds until it can be used.
		/// </summary>
		public override int CanBeUsedInXRounds()
		{
			return UnitSpecialBehaviour.Cooldown;
		}

		public int GetLastCooldown()
		{
			return UnitSpecialBehaviour.LastCooldown;
		}

		public int GetMaxCooldown()
		{
			return UnitSpecialBehaviour.CooldownMax;
		}

		public ESpecialAttackType GetCurrentSpecialType()
		{
			return UnitSpecialBehaviour.SpecialAttackData.m_type;
		}
		
		protected override void OnReset()
		{
			
		}

		/// <summary>
		/// Specials draw from the same action group as attacks.
		/// </summary>
		protected override EActionGroupType ConsumeActionGroupType {
			get { return EActionGroupType.ATTACK; }
		}

		private CUnitSpecialAttackBehaviour UnitSpecialBehaviour
		{
			get { return CurrentUnit.SpecialAttackBehaviour; }
		}

		public ConcreteEntityUnit Unit
		{
			get { return CurrentUnit; }
		}

		public override bool IsActionBlocked()
		{
			return UnitSpecialBehaviour.IsBlocked;
		}
    
		public override bool CanActionBeUsedItself(bool _includeCooldownCheck = true)
		{
			// A BlockSpecial flag on the unit's static data disables the special before any
			// cooldown check.
			if(((Unit.m_staticData as PlayerUnitEntity).m_flags).HasFlagDRALAVIA(CTypes.EUnitFlags.BlockSpecial))
				return false;
			
			return UnitSpecialBehaviour.CanBeUsedItself(_includeCooldownCheck);
		}

		/// <summary>
		/// Self specials have no tile to pick, so the GUI fires them through
		/// NotifyActionTriggeredByGui.
		/// </summary>
		public override bool ActionTriggeredByGui {
			get { return UnitSpecialBehaviour.TargetType == ESpecialAttackTargetType.UNIT_OWN; }
		}

		public CBehaviourModeSpecial()
		{
			var initPlugin = new System.Collections.Generic.Dictionary<ESpecialAttackType, CBehaviourModePlugin>();
			initPlugin.Add(ESpecialAttackType.CREATE_FAKER, new CBehaviourModePluginSpecialFaker());
			m_specialAttackPlugins = initPlugin;
		}
	}

}
