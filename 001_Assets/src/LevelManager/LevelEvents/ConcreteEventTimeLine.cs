/*
 * Runs one level-event timeline. Play creates a concrete event per LevelEvent and starts
 * ProcessPlayList, which runs one event at a time and is called back by each event when it
 * completes. A pointer steps right, or left after a direction event. Repeat and direction events
 * move the pointer instead of executing. Each completed necessary event lowers a counter, and
 * OnAllNecessaryEventsCompleted fires once when the counter hits zero.
 */
using static Data.Arena.ArenaEvents;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteEventTimeLine
    {
        public TimeLine DataPro { get; set; }
        public event System.Action<ConcreteEventTimeLine> OnAllNecessaryEventsCompleted;
        private int m_uncompletedNecessaryEventCount;

        private ConcreteLevelEvent m_currentEvent;
        private List<ConcreteLevelEvent> m_playList;

        private int m_positionPointer;
        /// <summary>
        /// This is the index of the running event, recorded before the pointer advances.
        /// </summary>
        private int m_currentEventFrame;
        private bool m_currentPlaydirectionLeft;

        public void Play()
        {
            string _id = DataPro.m_id;

            //instanciate
            m_playList = new List<ConcreteLevelEvent>(DataPro.m_LevelEvents.Count);
            foreach (LevelEvent data in DataPro.m_LevelEvents)
            {
                m_playList.Add(data.InstanciateConcreteEvent());
            }

            // If this count is already zero, the completion event fires during this call, so
            // handlers must be attached before Play.
            m_uncompletedNecessaryEventCount = DataPro.UncompletedNecessaryEventCount;
            ProcessPlayList();
        }

        private void ProcessPlayList()
        {
            // A stop-on-complete event halts the timeline without counting as necessary. Because
            // the pointer already moved past it, Resume continues with the next event.
            if(m_currentEvent != null && m_currentEvent.DataPro.m_stopOnComplete)
            {
                ClearCurrentEvent();
                return;
            }

            if (m_currentEvent != null && m_currentEvent.IsNecessary)
            {
                m_uncompletedNecessaryEventCount--;
            }

            //necessary completion check
            if (OnAllNecessaryEventsCompleted != null && IsAllNecessaryEventsCompleted)
            {
                OnAllNecessaryEventsCompleted(this);
                // The handlers are dropped after firing, so completion is reported only once.
                OnAllNecessaryEventsCompleted = null;
            }

            ClearCurrentEvent();

            // A pointer before 0 or past the last index means the timeline is finished.
            if (m_positionPointer >= m_playList.Count || m_positionPointer < 0)
            {
                //this is the end!
                m_playList = null;
                return;
            }

            //either a custom frame jump, or complete
            m_currentEvent = m_playList[m_positionPointer];
            m_currentEventFrame = m_positionPointer;

            //handling timeline events here, not in Execute. some implementations might not have a timeline concept
            if (m_currentEvent.DataPro.IsTimelineEvent)
            {
                HandleTimelineEvent();
            }
            else
            {
                // Advancing before Execute lets the completion callback carry on with the
                // following event.
                ProcessPointer();
                m_currentEvent.RegisterCallBack(ProcessPlayList);
                m_currentEvent.Execute();
            }
        }

        private void ProcessPointer()
        {
            if (m_currentPlaydirectionLeft)
            {
                m_positionPointer--;
            }
            else
            {
                m_positionPointer++;
            }
        }

        /// <summary>
        /// resets callbacks for the current event and the current execution state. use only of you know your stuff.
        /// </summary>
        public void JumpToFrame(int _frame)
        {
            // Clearing first removes the running event's callback, so an interrupted event is not
            // counted as complete. _frame is a play-list index.
            ClearCurrentEvent();
            m_positionPointer = _frame;
            ProcessPlayList();
        }

        /// <summary>
        /// resumes execution on same point where last call was. esentially does nothing if called without event changes.
        /// </summary>
        public void Resume()
        {
            ProcessPlayList();
        }

        /// <summary>
        /// jumps to last event and executes it again. like "undo" for the last frame
        /// </summary>
        public void JumpToPrevFrame()
        {
            // Steps one index against the play direction. For example, moving right from event 4,
            // this replays 3.
            JumpToFrame(m_currentEventFrame + (m_currentPlaydirectionLeft ? 1 : -1));
        }

        private void ClearCurrentEvent()
        {
            if (m_currentEvent != null)
            {
                m_currentEvent.ClearCallBack(ProcessPlayList, true);
                m_currentEvent = null;
            }
        }

        /// <summary>
        /// Timeline events are not executed: this only moves the pointer and re-enters
        /// ProcessPlayList. Other timeline types leave the timeline idle on that event.
        /// </summary>
        private void HandleTimelineEvent()
        {
            if (m_currentEvent is ConcreteRepeatEvent)
            {
                RepeatEvent repeatData = m_currentEvent.DataPro as RepeatEvent;

                // With m_repeatIdx -1 the jump goes to the first event whose anchor matches
                // m_repeatTargetAnchor. If none matches, the pointer stays -1 and the timeline
                // ends.
                if(repeatData.m_repeatIdx == -1)
                {
                    int id = m_playList.Count;
                    m_positionPointer = -1;

                    for (int i = 0; i < id; i++)
                    {
                        ConcreteLevelEvent evt = m_playList[i];
                        if (!string.IsNullOrEmpty(repeatData.m_repeatTargetAnchor) && repeatData.m_repeatTargetAnchor == evt.DataPro.m_anchor)
                        {
                            m_positionPointer = i;
                            break;
                        }
                    }
                }
                else
                {
                    m_positionPointer = repeatData.m_repeatIdx;
                }

                // The repeat event is still current here, so if it is necessary it counts as
                // completed before the jump.
                ProcessPlayList();
                return;
            }

            if (m_currentEvent is ConcreteTimelinePlayDirectionEvent)
            {
                // The pointer still sits on the direction event, so it steps once in the new
                // direction. For example, a left event at 5 continues with 4.
                m_currentPlaydirectionLeft = (m_currentEvent as ConcreteTimelinePlayDirectionEvent).DataPro.m_directionType == (int)TimelinePlayDirectionEvent.PlayDirection.left;
                ProcessPointer();
                ProcessPlayList();
                return;
            }
        }

        public bool IsAllNecessaryEventsCompleted
        {
            get
            {
                // A negative count is logged, and only exactly zero reports completion.
                if(m_uncompletedNecessaryEventCount < 0)
                {
                    UnityEngine.Debug.LogError("m_uncompletedNecessaryEventCount < 0 :(");
                }

                return m_uncompletedNecessaryEventCount == 0;
            }
        }

        /// <summary>
        /// list all events of specific type. use only in editor!
        /// </summary>
        public List<T> GetArenaEventsOfType<T>() where T : LevelEvent
        {
            // Reads the event data, not the instances, so it works before Play.
            List<T> list = new List<T>();

            foreach (LevelEvent evt in DataPro.m_LevelEvents)
            {
                if (evt is T)
                {
                    list.Add(evt as T);
                }
            }

            return list;
        }

        /// <summary>
        /// list all events of specific type. use only in editor!
        /// </summary>
        public List<T> GetConcreteEventsOfType<T>() where T : ConcreteLevelEvent
        {
            List<T> list = new List<T>();

            foreach (ConcreteLevelEvent evt in m_playList)
            {
                if (evt is T)
                {
                    list.Add(evt as T);
                }
            }

            return list;
        }

        /// <summary>
        /// first event of specific type. use only in editor!
        /// </summary>
        public T GetFirstConcreteEventsOfType<T>() where T : ConcreteLevelEvent
        {
            // This is null before Play and after the timeline has finished.
            if (m_playList == null)
            {
                return null;
            }

            foreach (ConcreteLevelEvent evt in m_playList)
            {
                if (evt is T)
                {
                    return evt as T;
                }
            }

            return null;
        }
    }

    class ConcreteRepeatEvent : ConcreteLevelEvent
    {
        public override void Execute()
        {
            // Repeat events are acted on by HandleTimelineEvent, which reads DataPro. Executing
            // one throws.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// A typed view of the base DataPro that gives null when the data is not a RepeatEvent.
        /// </summary>
        public new RepeatEvent DataPro
        {
            get
            {
                return base.DataPro as RepeatEvent;
            }
            set { base.DataPro = value; }
        }
    }
}
