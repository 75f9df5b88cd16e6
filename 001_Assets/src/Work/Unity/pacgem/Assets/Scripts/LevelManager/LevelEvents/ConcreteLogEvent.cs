/*
 * Level event that writes its message through StringExtensions.LogDebug and completes immediately.
 */
using static Data.Arena.ArenaEvents;
using Game.Arena;
using Game;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteLogEvent : ConcreteLevelEvent
    {
        new public LogEvent DataPro { get { return base.DataPro as LogEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            StringExtensions.LogDebug(this.DataPro.m_message);
            this.CallComplete();
        }
    }
}
