/*
 * Binds TimelinePlayDirectionEvent data to a level event through a typed DataPro accessor that
 * casts the base record.
 */
using static Data.Arena.ArenaEvents;

namespace Assets.LevelManager.LevelEvents
{
    internal class ConcreteTimelinePlayDirectionEvent : ConcreteLevelEvent
    {
        new public TimelinePlayDirectionEvent DataPro { get { return base.DataPro as TimelinePlayDirectionEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
        }
    }
}
