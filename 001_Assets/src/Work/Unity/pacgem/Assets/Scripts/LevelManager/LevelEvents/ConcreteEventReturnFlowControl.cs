/*
 * Level event that dispatches RETURN_FLOW_CONTROL, optionally after the camera has moved to the
 * current active unit.
 */
using static Data.Arena.ArenaEvents;

using Game;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteEventReturnFlowControl : ConcreteLevelEvent, ISimpleSessionAccess
    {
        new public ReturnFlowControlEvent DataPro { get { return base.DataPro as ReturnFlowControlEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            // When m_useCam is set but no active unit is found, the event falls through to
            // immediate completion.
            if (this.DataPro.m_useCam)
            {
                ConcreteEntityUnit _activeUnit = CSessionDataProviderGameState.GetCurrentActiveUnit(CSimpleSessionAccessProvider.Session(this));
                if (_activeUnit)
                {
                    CSimpleSessionAccessProvider.UIController(this).FocusGridTile(_activeUnit.GridPos, CallComplete);
                }
                else
                {
                    this.CallComplete();
                }
            }
            else
            {
                this.CallComplete();
            }
        }
        /// <summary>
        /// Every completion path goes through here, so the dispatch happens before the base marks
        /// the event complete and notifies its listeners.
        /// </summary>
        protected override void CallComplete()
        {
            EventBusExtensions.Dispatch(INGAME_EVENT.RETURN_FLOW_CONTROL);
            base.CallComplete();
        }
    }
}
