/*
 * Null-safe delegate invocation, plus delayed invocation scheduled through CTimerManager.
 */
using System;

namespace Game
{
    public static class DelegateExtensions
    {
        public static void InvokeIfNotNull(this Action _action)
        {
            if (_action != null)
                _action();
        }

        public static void InvokeIfNotNull<T>(this Action<T> _action, T _param)
        {
            if (_action != null)
                _action(_param);
        }

        public static void InvokeDelayed(this Action _action, float _delay)
        {
            // A positive delay uses a timer. A zero or negative delay still waits one update, so
            // the action never runs inside this call. A null action is allowed because the
            // callbacks check it.
            if (_delay > 0f)
                CTimerManager.Instance.AddTimer("InvokeDelayed", _delay, _t => _action.InvokeIfNotNull());
            else
                CTimerManager.Instance.AddWaitForUpdates("InvokeDelayed", 1, _t => _action.InvokeIfNotNull());
        }
    }
}
