/*
 * Level event that completes as soon as it runs and raises OnExecuted as part of completing.
 */
using System;
using Game.Arena;

using static Data.Arena.ArenaEvents;
using Assets.Helpers;
using Game;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteDelayedSessionStartEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {
        public event Action OnExecuted;
        new public DelayedSessionStartEvent DataPro { get { return base.DataPro as DelayedSessionStartEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            this.CallComplete();
        }

        /// <summary>
        /// OnExecuted is cleared after one invocation, so each subscriber fires once. The base then
        /// marks the event complete and notifies its listeners.
        /// </summary>
        protected override void CallComplete()
        {
            this.OnExecuted.InvokeIfNotNull();
            this.OnExecuted = null;
            base.CallComplete();
        }
    }
}
