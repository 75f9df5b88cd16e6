/*
 * Level event whose Execute only completes it, so running it just notifies the registered
 * callbacks.
 */
using static Data.Arena.ArenaEvents;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteLogicEventTimeline : ConcreteLevelEvent
    {
        new public LogicEventTimeline DataPro { get { return base.DataPro as LogicEventTimeline; } set { base.DataPro = value; } }

        public override void Execute()
        {
            this.CallComplete();
        }
    }
}
