/*
 * Lazily created singleton that holds a list of listeners. Each listener declares a bit mask of
 * events, and DispatchEvent calls every listener whose mask shares a bit with the event. A
 * listener is either an external IEventBusListener or an action that the first RegisterListener
 * overload wraps in CActionListener.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Dispatches INGAME_EVENTs to the registered IEventBusListeners whose events of interest match.
    /// </summary>
    public class CEventBus
    {
        /// <summary>
        /// Adapter that turns an action and an event mask into a listener, optionally for a single
        /// call.
        /// </summary>
        private class CActionListener : IEventBusListener
        {
            public INGAME_EVENT m_events;
            public Action<CEventBusParams> m_action;
            public bool m_once;

            public INGAME_EVENT GetEventsOfInterest()
            {
                return m_events;
            }

            public void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
            {
                if (m_once)
                {
                    // Removal is requested before the action runs, so a dispatch started from
                    // within the action does not reach this listener again.
                    this.UnregisterFromEventBus();
                }
                m_action(_params);
            }
        }

        private static CEventBus s_instance;
        private List<IEventBusListener> m_listeners = new List<IEventBusListener>();

        public static CEventBus Instance
        {
            // Created on first access.
            get { return s_instance ?? (s_instance = new CEventBus()); }
        }

        public IEventBusListener RegisterListener(INGAME_EVENT _events, Action<CEventBusParams> _action, bool _once = false)
        {
            var listener = new CActionListener { m_events = _events, m_action = _action, m_once = _once };
            RegisterListener(listener);
            // The wrapper is returned so that the caller can unregister it later.
            return listener;
        }

        public void RegisterListener(IEventBusListener _listener)
        {
            // Repeated registration is ignored, so a listener gets each dispatch at most once.
            if (!m_listeners.Contains(_listener))
            {
                m_listeners.Add(_listener);
            }
        }

        public void UnregisterListener(IEventBusListener _listener)
        {
            m_listeners.Remove(_listener);
        }

        public void DispatchEvent(INGAME_EVENT _event, CEventBusParams _params = null)
        {
            // Iterates a copy, so listeners may register or unregister during the dispatch. A
            // listener added during the dispatch is first called on the next dispatch.
            foreach (var listener in m_listeners.ToArray())
            {
                // a listener removed by an earlier one during this dispatch is not called anymore
                if ((listener.GetEventsOfInterest() & _event) != 0 && m_listeners.Contains(listener))
                {
                    // _params may be null when the caller passes none.
                    listener.OnIngameEvent(_event, _params);
                }
            }
        }

        public void ClearAllListeners()
        {
            // This also drops once-listeners that have not fired yet.
            m_listeners.Clear();
        }
    }
}
