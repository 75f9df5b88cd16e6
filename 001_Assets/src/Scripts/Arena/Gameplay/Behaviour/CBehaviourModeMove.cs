/*
 * Shows where the current unit can walk and moves it on submit. ExtractRange marks tiles reachable
 * by path within the unit's step range as ACTIVE_MOVE and paints the move-through subset as
 * passive. TryRedrawPath previews the path to the hovered tile whenever the cursor moves. A submit
 * on an ACTIVE_MOVE tile consumes a MOVE-group action and requests the move; once it ends, the
 * range is rebuilt from the new position unless the unit died.
 */
using Game.Sound;
using Data.Arena;

namespace Game.Arena {
	public class CBehaviourModeMove : CBehaviourMode
	{
		private CTileValidatorMove m_tileValidatorMoveTargets = new CTileValidatorMove(true);
		private CTileValidatorMoveThrough m_tileValidatorMoveThrough = new CTileValidatorMoveThrough();
		
		public override EBehaviourMode Mode
		{
			get { return EBehaviourMode.Move; }
		}

		public override void Activate()
		{
			base.Activate();
			CSoundManager.PlaySfx("sfx_ing_gui_activate_grid_walk", false);
		}

		public override void Deactivate()
		{
			base.Deactivate();
		}

		private void ExtractRange()
		{
			if(CanBeUsed){
				var currPos = CurrentUnit.GridPos;
				// Path-based range from 1 up to the unit's step range, filtered by the move-target
				// validator.
				var ranges = Session.GridController.GetRange(currPos, 1, CurrentUnit.GetStepRange(), m_tileValidatorMoveTargets, ERangeType.PathBased);
				
				// Tiles that also pass the move-through validator are collected and painted as
				// ACTIVE_PASSIVE_MOVE in a second call after the full range.
				SGridSpots throughTiles = default;
				foreach(var range in ranges.Ranges){
					if(m_tileValidatorMoveThrough.Validate(range)){
						throughTiles.Add(range);
					}
				}
				
				SetVirtualTiles(ranges, EBehaviourGridTileState.ACTIVE_MOVE, true, true);
				if(throughTiles.IsValid){
					SetVirtualTiles(throughTiles, EBehaviourGridTileState.ACTIVE_PASSIVE_MOVE, false, false);		
				}
			}
			else{
				ResetGridStates();
			}
		}

		public override INGAME_EVENT GetEventsOfInterest()
		{
			return base.GetEventsOfInterest() | INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT | INGAME_EVENT.CURSOR_GRIDPOS_CHANGED;
		}

		protected override void PauseInteraction(EInteractionBlockLayer _blockedByLayer = EInteractionBlockLayer.Default)
		{
			base.PauseInteraction(_blockedByLayer);
			CSimpleSessionAccessProvider.UIController(this).PathRenderer.ClearPath();
		}
		
		protected override bool ContinueInteraction(bool _activateCursor = true, bool _activateFreeCam = true, EInteractionBlockLayer _deblockLayer = EInteractionBlockLayer.Default)
		{
			var success = base.ContinueInteraction(_activateCursor, _activateFreeCam, _deblockLayer);
			if(success)
				ExtractRange();

			return success;
		}

		public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
		{
			base.OnIngameEvent(_event, _params);

			if(_event.HasFlag(INGAME_EVENT.CURSOR_GRIDPOS_CHANGED)){
				TryRedrawPath();
			}

			if(_event.HasFlag(INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT)){
				if(_params != null  &&  _params.coordValue.IsValid  &&  GridStates.GetTile(_params.coordValue).State == EBehaviourGridTileState.ACTIVE_MOVE) {
					var coord = _params.coordValue;
					if(TryConsumeAction()){
						PauseInteraction();
						Session.ActionController.RequestMoveToTargetAction(CurrentUnit, coord)
							.Process(
								() => {
										// A dead unit skips resuming interaction; the move is
										// reported either way.
										if(CurrentUnit.IsDead) {
											NotifyModeActionDone(EPlayerAction.MOVE);
										}
										else {
											ContinueInteraction();
											NotifyModeActionDone(EPlayerAction.MOVE);
										}
									}
					);
					}
				}
			}
		}
		
		private void TryRedrawPath()
		{
			// The old path is cleared first, so nothing stale stays drawn when one of the checks
			// below returns early.
			CSimpleSessionAccessProvider.UIController(this).PathRenderer.ClearPath();
			
			if(Paused)
				return;

			var posActive = CSimpleSessionAccessProvider.UIController(this).GetCursorPos();

			if(!posActive.IsValid)
				return;

			if(GridStates.GetTile(posActive).State != EBehaviourGridTileState.ACTIVE_MOVE)
				return;

			var path = CSimpleSessionAccessProvider.GridController(this).FindPath(CurrentUnit.GridPos, posActive, m_tileValidatorMoveTargets);
			// Paths with more than step range plus one entries are dropped: with a step range of
			// 3, a 4-entry path is drawn, while a 5-entry path becomes SGridPath.Invalid before
			// drawing.
			if(path.IsValid && path.Path.Count > CurrentUnit.GetStepRange() + 1){
				path = SGridPath.Invalid;
			}				

			CSimpleSessionAccessProvider.UIController(this).PathRenderer.DrawPath(path, ETileGridSnapPoint.MiddleCenter);
		}

		protected override void OnReset()
		{
			
		}

		protected override EActionGroupType ConsumeActionGroupType {
			get { return EActionGroupType.MOVE; }
		}
	}

}
