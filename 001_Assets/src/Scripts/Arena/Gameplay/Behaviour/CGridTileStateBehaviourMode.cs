/*
 * Per-tile state used by behaviour modes: the highlight state and whether the tile is a valid
 * interaction target. Reset sets these back to NONE and false.
 */
using Data.Arena;

namespace Game.Arena {
	public class CGridTileStateBehaviourMode : CGridTileState
	{
		public EBehaviourGridTileState State { get; set; }
		public bool ValidInteractionTarget{ get; set; }
		
		protected CGridContainer<CGridTileStateBehaviourMode> Container {
			get { return base.Container as CGridContainer<CGridTileStateBehaviourMode>; }
		}
		
		protected override void Initialized()
		{
			
		}

		public override void ResetState()
		{
			base.ResetState();
			State = EBehaviourGridTileState.NONE;
			ValidInteractionTarget = false;
		}
	}
}
