/*
 * Level event that passes its timeline navigation data to the session's event controller, which
 * applies the jumps, and then completes immediately.
 */
using static Data.Arena.ArenaEvents;

using Game;
using Game.Arena;
using Data.Arena;

namespace Assets.LevelManager.LevelEvents
{
    internal class ConcreteGoToEvent : ConcreteLevelEvent
    {
        new public GoToEvent DataPro { get { return base.DataPro as GoToEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            CArenaSession.Instance.EventController.ApplyTimelinesNavVO(this.DataPro.m_timeLineNav);
            this.CallComplete();
        }
    }
}
