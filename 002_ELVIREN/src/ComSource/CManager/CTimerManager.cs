/*
 * Runs delayed callbacks from the manager update loop. Each STimer wraps one TimerDataBase, which
 * counts updates, adds up frame seconds, or compares against wall-clock UTC time, and
 * OnUpdateManager advances every registered timer once per call. When a timer's data fires, its
 * callback runs and the timer is queued for removal, unless the callback swapped in fresh data
 * through a Repeat method. Removals go through m_TimersToRemove and are applied before and after
 * each pass, so RemoveTimer can be called from inside a callback without editing m_Timers while it
 * is being looped over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTimerManager : CDralaviaManagerBase
{
    /// <summary>
    /// Set in OnAddManager and cleared in OnRemoveManager, so Instance is null outside that window.
    /// </summary>
    private static CTimerManager m_Instance;
    public static CTimerManager Instance
    {
        get { return m_Instance; }
    }

    #region STimer
    /// <summary>
    /// One scheduled callback. It pairs an identifier and a callback with exchangeable timer data
    /// that decides when the callback runs.
    /// </summary>
    public class STimer
    {
        #region ctor

        /// <summary>
        /// The four constructors differ only in the timer data they build: an absolute UTC time, a
        /// count of updates, or seconds as float or double.
        /// </summary>
        internal STimer(string _Identifier, DateTime _TriggerTime, Action<STimer> _Callback)
        {
            m_TimerData = new TimerDataDate(_TriggerTime);
            m_Identifier = _Identifier;
            m_Callback = _Callback;
        }

        internal STimer(string _Identifier, int _UpdatesToWait, Action<STimer> _Callback)
        {
            m_TimerData = new TimerDataInt(_UpdatesToWait);
            m_Identifier = _Identifier;
            m_Callback = _Callback;
        }

        internal STimer(string _Identifier, float _TimeToWait, Action<STimer> _Callback)
        {
            m_TimerData = new TimerDataFloat(_TimeToWait);
            m_Identifier = _Identifier;
            m_Callback = _Callback;
        }

        internal STimer(string _Identifier, double _TimeToWait, Action<STimer> _Callback)
        {
            m_TimerData = new TimerDataDouble(_TimeToWait);
            m_Identifier = _Identifier;
            m_Callback = _Callback;
        }

        #endregion ctor

        #region class TimerDataBase

        /// <summary>
        /// Common view of the timer data: Update advances one step and reports whether this step
        /// was the one that fired.
        /// </summary>
        public interface TimerDataBase
        {
            bool IsFired { get; }

            bool Update();
        }

        #endregion class TimerDataBase

        #region class TimerData
        public abstract class TimerData<T> : TimerDataBase
        {
            public bool IsFired { get; protected set; }

            /// <summary>
            /// Returns IsFired, which each InternalUpdate sets to true only on the single step
            /// where the threshold is crossed.
            /// </summary>
            public virtual bool Update()
            {
                InternalUpdate();
                return IsFired;
            }

            public abstract void SetTimer(T _value);

            public abstract bool InternalUpdate();

        } // class TimerData
        #endregion class TimerData

        #region class TimerDataInt : for updates
        /// <summary>
        /// Counts manager updates. Negative targets are clamped to 0, and a target of 0 never
        /// satisfies oldValue &lt; destination, so it never fires; the asserts rejecting zero match
        /// this.
        /// </summary>
        public class TimerDataInt : TimerData<int>
        {
            int m_Current;
            int m_Destination;

            public TimerDataInt(int _value)
            {
                SetTimer(_value);
            }

            public override void SetTimer(int _value)
            {
                IsFired = false;
                m_Current = 0;
                m_Destination = _value;

                if (_value < 0)
                {
                    m_Destination = 0;
                }
            }

            /// <summary>
            /// Trace for a target of 3: the counter goes 1, 2, 3 and fires on the third call, where
            /// old 2 &lt; 3 and new 3 &gt;= 3. On the fourth call the counter becomes 4 but old 3
            /// &lt; 3 is false, so it fires only once.
            /// </summary>
            public override bool InternalUpdate()
            {
                int oldValue = m_Current;

                if (m_Current <= m_Destination)
                {
                    m_Current += 1;
                }

                IsFired = oldValue < m_Destination && m_Current >= m_Destination;

                return IsFired;
            }
        }
        #endregion class TimerDataInt

        #region class TimerDataFloat : for seconds
        /// <summary>
        /// Counts seconds by adding Time.deltaTime on each call. For a 0.5 s target at 0.2 s per
        /// frame, the totals are 0.2, 0.4, 0.6, so it fires on the third update, slightly late.
        /// </summary>
        public class TimerDataFloat : TimerData<float>
        {
            float m_Current;
            float m_Destination;

            public TimerDataFloat(float _value)
            {
                SetTimer(_value);
            }

            public override void SetTimer(float _value)
            {
                IsFired = false;
                m_Current = 0;
                m_Destination = _value;

                if (_value < 0f)
                {
                    m_Destination = 0f;
                }
            }

            public override bool InternalUpdate()
            {
                float oldValue = m_Current;

                if (m_Current <= m_Destination)
                {
                    m_Current += Time.deltaTime;
                }

                // Fires only on the crossing step; any later call sees oldValue already at or past
                // the destination.
                IsFired = oldValue < m_Destination && m_Current >= m_Destination;

                return IsFired;
            }
        }
        #endregion class TimerDataFloat

        #region class TimerDataDouble : for seconds
        /// <summary>
        /// Same seconds counting as the float version, but with double precision for the running
        /// total.
        /// </summary>
        public class TimerDataDouble : TimerData<double>
        {
            double m_Current;
            double m_Destination;

            public TimerDataDouble(double _value)
            {
                SetTimer(_value);
            }

            public override void SetTimer(double _value)
            {
                IsFired = false;
                m_Current = 0;
                m_Destination = _value;

                if (_value < 0.0)
                {
                    m_Destination = 0.0;
                }
            }

            public override bool InternalUpdate()
            {
                double oldValue = m_Current;

                if (m_Current <= m_Destination)
                {
                    m_Current += Time.deltaTime;
                }

                IsFired = oldValue < m_Destination && m_Current >= m_Destination;

                return IsFired;
            }
        }
        #endregion class TimerDataDouble

        #region class TimerDataDate : for dates
        /// <summary>
        /// Compares against DateTime.UtcNow on every update, so it follows wall-clock time, not
        /// frame time.
        /// </summary>
        public class TimerDataDate : TimerData<DateTime>
        {
            DateTime m_Current = DateTime.UtcNow;
            DateTime m_Destination = DateTime.UtcNow;

            public TimerDataDate(DateTime _value)
            {
                SetTimer(_value);
            }

            public override void SetTimer(DateTime _value)
            {
                IsFired = false;
                m_Current = DateTime.UtcNow;
                m_Destination = _value;

                // For a trigger time at or before now, the destination becomes now and the current
                // time is moved back one tick. The next InternalUpdate then sees old < destination
                // and now >= destination, so the timer fires on the first update instead of never.
                if (_value <= m_Current)
                {
                    m_Destination = m_Current;
                    m_Current = m_Current.AddTicks(-1);
                }
            }

            public override bool InternalUpdate()
            {
                DateTime oldValue = m_Current;

                m_Current = DateTime.UtcNow;

                IsFired = oldValue < m_Destination && m_Current >= m_Destination;

                return IsFired;
            }

        }
        #endregion class TimerDataDate

        #region methods

        /// <summary>
        /// Meant to be called from the callback. The new data has IsFired false, so Update returns
        /// false and the manager keeps this timer for another round.
        /// </summary>
        public void RepeatAfterUpdates(int _UpdatesToWait)
        {
            CDralaviaDebug.Assert(_UpdatesToWait > 0, "TimerManager: Executing after 0 updates (=right now) not supported!");
            m_TimerData = new TimerDataInt(_UpdatesToWait); // Sets TimerData in itself and enables OnUpdaet
        }

        public void RepeatAfterSeconds(double _Seconds)
        {
            m_TimerData = new TimerDataDouble(_Seconds); // Sets TimerData in itself and enables OnUpdaet
        }

        /// <summary>
        /// The float overload also builds TimerDataDouble, so both overloads count in double
        /// precision.
        /// </summary>
        public void RepeatAfterSeconds(float _Seconds)
        {
            m_TimerData = new TimerDataDouble(_Seconds); // Sets TimerData in itself and enables OnUpdaet
        }

        internal void OnTrigger()
        {
            // execute the defined method
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }

        /// <summary>
        /// Returns true when the manager should drop this timer. That happens when the data fired
        /// and the callback did not replace it with fresh, unfired data. Without data it returns
        /// false and the timer stays registered.
        /// </summary>
        internal bool Update()
        {
            if (m_TimerData == null)
            {
                return false;
            }

            if (m_TimerData.Update()) 
            {
                OnTrigger();
                // Reads the data again after the callback has run: a Repeat call has swapped
                // m_TimerData, so IsFired is false and the timer survives.
                return m_TimerData.IsFired; // avoid overhead by checking for destruction by outer call
            }
            return false;
        }

        #endregion methods

        #region variables
        /** Field stores the timer data */
        public TimerDataBase m_TimerData;
        public Action<STimer> m_Callback;
        public string m_Identifier;
        #endregion
    }
    #endregion STimer

    #region variables
    /// <summary>
    /// All active timers, updated in insertion order.
    /// </summary>
    private List<STimer> m_Timers = new List<STimer>();
    // Removed Timers that have to be deleted - problem: iterator invalidation
    private List<STimer> m_TimersToRemove = new List<STimer>();
    #endregion

    #region unity callbacks

    /// <summary>
    /// Drops all timers, including pending removals, without running any callbacks.
    /// </summary>
    public void Clear()
    {
        m_Timers.Clear();
        m_TimersToRemove.Clear();
    }

    protected override void OnAddManager()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Order matters: pending removals are applied first so a timer removed since the last update
    /// is not updated again, then every timer is advanced, then the timers that fired are removed.
    /// </summary>
    protected override void OnUpdateManager(float aTimeElapsed)
    {
        base.OnUpdateManager(aTimeElapsed);

        // remove destructed Timers
        if (m_TimersToRemove.Count > 0)
        {
            // List.Remove drops only the first match and ignores timers that are not present, so
            // queuing the same timer twice is harmless.
            for (int lIndex = 0; lIndex < m_TimersToRemove.Count; ++lIndex)
            {
                m_Timers.Remove(m_TimersToRemove[lIndex]);
            }
            m_TimersToRemove.Clear();
        }

        if (m_Timers.Count > 0)
        {
            // Count is re-read on each step, so timers added by a callback during this loop are
            // updated in the same pass.
            for(int i = 0; i < m_Timers.Count; ++i)
            {
                STimer lTimerData = m_Timers[i];
                if (lTimerData.Update())
                {
                    m_TimersToRemove.Add(lTimerData);
                }
            }
        }

        // Cleanup when some were added during update...
        if (m_TimersToRemove.Count > 0)
        {
            // Also removes timers queued by RemoveTimer calls made inside callbacks during this
            // pass.
            for (int lIndex = 0; lIndex < m_TimersToRemove.Count; ++lIndex)
            {
                m_Timers.Remove(m_TimersToRemove[lIndex]);
            }
            m_TimersToRemove.Clear();
        }
    }

    protected override void OnRemoveManager()
    {
        m_Instance = null;
    }

    #endregion unity callbacks

    #region methods

    /// Create the timer object, i.e. for later deletion.
    /// If no lasting reference is needed use the AddTimer() Method
    public STimer AddWaitForUpdates(string _Identifier, int _UpdatesToWait, Action<STimer> _Callback)
    {
        // Only checked by assert; a value of 0 or below builds a timer that never fires.
        CDralaviaDebug.Assert(_UpdatesToWait > 0, "TimerManager: Executing after 0 updates (=right now) not supported!");
        STimer lTimer = new STimer(_Identifier, _UpdatesToWait, _Callback);
        m_Timers.Add(lTimer);
        return lTimer;
    }

    public STimer AddTimer(string _Identifier, float _Seconds, Action<STimer> _Callback)
    {
        // Same rule as for updates: a seconds count of 0 or below is clamped to 0 and never fires.
        CDralaviaDebug.Assert(_Seconds > 0, "TimerManager: Executing after 0.0f seconds (=right now) not supported!");
        STimer lTimer = new STimer(_Identifier, _Seconds, _Callback);
        m_Timers.Add(lTimer);
        return lTimer;
    }

    public STimer AddTimer(string _Identifier, double _Seconds, Action<STimer> _Callback)
    {
        CDralaviaDebug.Assert(_Seconds > 0, "TimerManager: Executing after 0.0 seconds (=right now) not supported!");
        STimer lTimer = new STimer(_Identifier, _Seconds, _Callback);
        m_Timers.Add(lTimer);
        return lTimer;
    }

    public STimer AddTimer(string _Identifier, TimeSpan _TimeSpan, Action<STimer> _Callback)
    {
        // Goes through the double overload using TotalSeconds, e.g. a span of 1 min 30 s becomes
        // 90.0 seconds.
        return AddTimer(_Identifier, _TimeSpan.TotalSeconds, _Callback);
    }

    public STimer AddTimerAbsolut(string _Identifier, DateTime _TriggerTime, Action<STimer> _Callback)
    {
        // Past times are asserted against, but TimerDataDate still handles them by firing on the
        // next update.
        CDralaviaDebug.Assert(_TriggerTime > DateTime.UtcNow, "TimerManager: Executing after past Date (=right now) not supported!");
        var lTimer = new STimer(_Identifier, _TriggerTime, _Callback);
        m_Timers.Add(lTimer);
        return lTimer;
    }

    /// Remove a Timer (identified by STimer object)
    public bool RemoveTimer(STimer _Timer)
    {
        // Only queues the timer, which is removed at the next OnUpdateManager. The return value is
        // always true, even for timers that are not registered.
        m_TimersToRemove.Add(_Timer);
        return true;
    }

    /// Remove Timer by its identifier (type) - i.e. "Orobutton"
    /// Returns true, if a Timer was removed, false otherwise.
    public bool RemoveTimerByIdentifier(string _Identifier)
    {
        STimer Timer = null;

        // Compares with string equality and stops at the first match, so with duplicate
        // identifiers only the earliest-added timer is removed.
        foreach (STimer lTimerTemp in m_Timers)
        {
            if (lTimerTemp.m_Identifier == _Identifier)
            {
                Timer = lTimerTemp;
                break;
            }
        }

        // The short-circuit calls RemoveTimer only when a match was found, so a missing identifier
        // returns false.
        return Timer != null && RemoveTimer(Timer);
    }

    #endregion methods
}
