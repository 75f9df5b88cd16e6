/*
 * Level event with no effect: Execute at once marks it complete and notifies the registered
 * callbacks.
 */
using static Data.Arena.ArenaEvents;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteEmptyEvent : ConcreteLevelEvent
    {
        new public EmptyEvent DataPro { get { return base.DataPro as EmptyEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            this.CallComplete();
        }
    }
}
