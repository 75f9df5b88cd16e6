/*
 * Extension methods that route event flags and listeners to the CEventBus singleton. The Dispatch
 * overloads each wrap a single int, grid coordinate or string in a new params object and leave the
 * other fields at their defaults. DispatchDelayed schedules the dispatch some updates later
 * through the timer manager.
 */
using System;
using Game;
using Game.Arena;

namespace Game
{
    public static class EventBusExtensions
    {
        public static IEventBusListener Register(this INGAME_EVENT _eventFlags, Action<CEventBusParams> _action, bool _once)
        {
            return CEventBus.Instance.RegisterListener(_eventFlags, _action, _once);
        }
        
        public static void Dispatch(this INGAME_EVENT _eventFlags)
        {
            CEventBus.Instance.DispatchEvent(_eventFlags);
        }

        public static void DispatchDelayed(this INGAME_EVENT _eventFlags, int _updatesDelay)
        {
            // The timer id is the flag's name, so removing it first means a repeated call replaces
            // the pending dispatch and restarts the wait.
            CTimerManager.Instance.RemoveTimerByIdentifier( _eventFlags.ToString() );
            CTimerManager.Instance.AddWaitForUpdates(_eventFlags.ToString(), _updatesDelay, _t =>
            {
                CEventBus.Instance.DispatchEvent(_eventFlags);
            });
        }

        public static void Dispatch(this INGAME_EVENT _eventFlags, CEventBusParams _params)
        {
            CEventBus.Instance.DispatchEvent(_eventFlags, _params);
        }

        public static void Dispatch(this INGAME_EVENT _eventFlags, int _value)
        {
            CEventBus.Instance.DispatchEvent(_eventFlags, new CEventBusParams() {intValue = _value});
        }

        public static void Dispatch(this INGAME_EVENT _eventFlags, SGridCoord _value)
        {
            CEventBus.Instance.DispatchEvent(_eventFlags, new CEventBusParams() {coordValue = _value});
        }
        
        public static void Dispatch(this INGAME_EVENT _eventFlags, string _value)
        {
            CEventBus.Instance.DispatchEvent(_eventFlags, new CEventBusParams() {stringValue = _value});
        }

        /// <summary>
        /// True when any bit of _singleValue is present; for example, flags A|B tested with B gives
        /// true.
        /// </summary>
        public static bool IsSet(this INGAME_EVENT _eventFlags, INGAME_EVENT _singleValue)
        {
            return (_eventFlags & _singleValue) != 0;
        }

        public static void RegisterToEventBus(this IEventBusListener _listener)
        {
            CEventBus.Instance.RegisterListener(_listener);
        }

        public static void UnregisterFromEventBus(this IEventBusListener _listener)
        {
            CEventBus.Instance.UnregisterListener(_listener);
        }

        /// <summary>
        /// Calls the listener's handler directly with DIRTY and null params, without going through
        /// the bus.
        /// </summary>
        public static void NotifyDirty(this IEventBusListener _listener)
        {
            _listener.OnIngameEvent(INGAME_EVENT.DIRTY, null);
        }
    }
}
