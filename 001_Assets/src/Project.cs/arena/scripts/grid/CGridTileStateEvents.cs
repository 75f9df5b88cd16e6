/*
 * Per-tile listener queue for grid events. Listeners register with a priority and an event mask,
 * and DispatchEvent walks a snapshot of them in ascending priority. Each matching listener
 * receives a continuation, and the next listener runs only when that continuation is called;
 * _onQueueDone fires after the last one. The dispatch position is stored on the tile itself, so
 * only one dispatch per tile should be in flight at a time.
 */
using System;
using System.Collections.Generic;

namespace Game.Arena
{
    public struct SGridTileEventParams
    {
        public ConcreteEntityUnit m_unit;
        public EGridTileEvent m_event;

        public static SGridTileEventParams CreateWithUnit(ConcreteEntityUnit _unit)
        {
            return new SGridTileEventParams()
            {
                m_unit = _unit
            };
        }
    }

    public class GridTileEventListener : IComparable<GridTileEventListener>
    {
        public EGridTileEvent Event
            = EGridTileEvent.CREATURE_STOPPED_ON_TILE;

        /// <summary>
        /// Receives the continuation that runs the next listener, plus the event parameters; if the
        /// continuation is never called, the rest of the dispatch stalls and _onQueueDone never
        /// fires.
        /// </summary>
        public Action<Action, SGridTileEventParams> OnTrigger;

        public int Priority;

        /// <summary>
        /// Orders by Priority ascending, so List.Sort places lower values first.
        /// </summary>
        public int CompareTo(GridTileEventListener _other)
        {
            return Priority.CompareTo(_other.Priority);
        }
    }

    public class CGridTileStateEvents : CGridTileState
    {
        private List<GridTileEventListener> m_registeredEventListener;
        private List<GridTileEventListener> m_processingListeners;

        private int m_eventProcessIdx;

        protected override void Initialized()
        {
        }

        public void RegisterEventListener(GridTileEventListener _listener)
        {
            if (m_registeredEventListener == null)
                m_registeredEventListener
                    = new List<GridTileEventListener>(2);

            m_registeredEventListener.AddUnique(_listener);
            // Sorting after every add keeps the list in priority order for dispatch.
            m_registeredEventListener.Sort();
        }

        public void UnregisterEventListener(GridTileEventListener _listener)
        {
            if (m_registeredEventListener == null)
                return;

            // Resetting Event changes what HasFlag matches for this listener, including in a
            // snapshot still held by a running dispatch.
            _listener.Event = EGridTileEvent.NONE;
            m_registeredEventListener.Remove(_listener);
        }

        public void DispatchEvent(EGridTileEvent _event, Action _onQueueDone,
            SGridTileEventParams _params)
        {
            if (m_registeredEventListener == null 
                || m_registeredEventListener.Count == 0)
            {
                _onQueueDone.Invoke();
                return;
            }

            m_eventProcessIdx = 0;

            // Walking a copy lets listeners register or unregister during dispatch without
            // shifting the indices being iterated.
            m_processingListeners = new List<GridTileEventListener>(m_registeredEventListener);

            ProcessEventListener(_event, _onQueueDone, _params);
        }

        void ProcessEventListener(EGridTileEvent _event,
            Action _onQueueDone, SGridTileEventParams _params)
        {
            if (m_processingListeners == null 
                || m_eventProcessIdx >= m_processingListeners.Count)
            {
                _onQueueDone.Invoke();
                return;
            }

            // _params is a copy, so m_event is set on it before each listener and the caller's
            // value stays unchanged.
            _params.m_event = _event;

            var curListener = m_processingListeners[m_eventProcessIdx++];

            // Event is treated as a flag mask, so one listener can react to several event kinds.
            // Listeners that don't match are skipped at once, and each continuation called
            // synchronously nests one call deeper.
            if (curListener.Event.HasFlag(_event))
            {
                curListener.OnTrigger.Invoke(() =>
                {
                    ProcessEventListener(_event, _onQueueDone, _params);
                }, _params);
            }
            else
            {
                ProcessEventListener(_event, _onQueueDone, _params);
            }
        }

        public bool HasEvent(EGridTileEvent _tileEvent)
        {
            if (m_registeredEventListener == null)
                return false;

            foreach(var curListener in m_registeredEventListener)
            {
                if (curListener.Event.HasFlag(_tileEvent))
                    return true;
            }

            return false;
        }

        public bool HasAnyEvent()
        {
            if (m_registeredEventListener == null)
                return false;
            
            return m_registeredEventListener.Count > 0;
        }
    }
}
