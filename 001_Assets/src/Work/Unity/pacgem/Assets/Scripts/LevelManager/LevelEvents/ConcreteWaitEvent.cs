/*
 * Level event that completes when a timer of fixed or random length runs out.
 */
using static Data.Arena.ArenaEvents;
using UnityEngine;


namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteWaitEvent : ConcreteLevelEvent
    {
        new public WaitSecEvent DataPro { get { return base.DataPro as WaitSecEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            float _timerValue;
            if (this.DataPro.m_random)
            {
                // The upper bound passed in is m_rndSecondsTo + 1. With integer bounds, Unity's
                // Range excludes its maximum, so bounds of 2 and 4 give 2, 3 or 4 seconds.
                _timerValue = Random.Range(this.DataPro.m_rndSecondsFrom, this.DataPro.m_rndSecondsTo + 1);
            }
            else
            {
                _timerValue = this.DataPro.m_seconds;
            }


            // The timer is keyed by the string form of the data record's hash code.
            CTimerManager.Instance.AddTimer(this.DataPro.GetHashCode().ToString(), _timerValue, this.OnTimerComplete);
        }

        private void OnTimerComplete(CTimerManager.STimer _timer)
        {
            this.CallComplete();
        }
    }
}
