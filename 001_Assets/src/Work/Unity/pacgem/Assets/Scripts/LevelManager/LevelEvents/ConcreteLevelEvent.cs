/*
 * Abstract base for runtime level events. It holds the data record and runs through Execute. It
 * reports completion through an observable, whose callbacks fire when a subclass calls
 * CallComplete.
 */
using System;

using Data.Arena;
using Game;
using static Data.Arena.ArenaEvents;
using Assets.Helpers;

namespace Assets.LevelManager.LevelEvents
{
    public abstract class ConcreteLevelEvent
    {
        new public LevelEvent DataPro { get; set; }
        public bool IsNecessary { get { return DataPro.IsNecessary; } }

        private Observable m_observable = new Observable();
        public bool IsCompleted { get; private set; }

        public abstract void Execute();
        public virtual void OnEventBecameInactive()
        {

        }
        /// <summary>
        /// Overrides must call this base method to set IsCompleted and notify the registered
        /// callbacks.
        /// </summary>
        protected virtual void CallComplete()
        {
            this.IsCompleted = true;
            this.m_observable.InvokeListeners();
        }

        public void RegisterCallBack(Action _callBack)
        {
            this.m_observable.RegisterCallBack(_callBack);
        }

        /// <summary>
        /// When _callCancel is true, the event's inactive hook runs before the callback is removed.
        /// </summary>
        public void ClearCallBack(Action _callBack, bool _callCancel)
        {
            if (_callCancel)
            {
                this.OnEventBecameInactive();
            }
            this.m_observable.ClearCallBack(_callBack);
        }

        public void ClearAllCallBacks()
        {
            this.m_observable.ClearAllCallBacks();
        }
    }
}
