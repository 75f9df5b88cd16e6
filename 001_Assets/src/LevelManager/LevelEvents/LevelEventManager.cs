/*
 * Starts and steers every timeline of a level. ProcessLevelPro instantiates the timelines, indexes
 * them by id, subscribes to each one's completion and plays it, then records where anchored events
 * sit. Jump, resume and previous-frame requests reach a timeline by id or by global anchor, and
 * ApplyTimelinesNavVO applies a list of them. OnAllNecessaryEventsCompleted fires once, after
 * every timeline reports completion.
 */
using Assets.LevelManager.EditorSharedClasses;
using Assets.LevelManager.LevelDataModel;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LevelManager.LevelEvents
{
    public class LevelEventManager
    {
        /// <summary>
        /// ProcessLevelPro sets this to true, and nothing in this class resets it.
        /// </summary>
        public static bool s_usePro = false;
        public event System.Action OnAllNecessaryEventsCompleted;

        private LevelData m_curLvlData;
        private List<ConcreteEventTimeLine> m_curTimeLines;
        private Dictionary<string, ConcreteEventTimeLine> m_timelinesDict;
        private Dictionary<string, EventPositionLight> m_anchorPositions;
        /// <summary>
        /// Counts the timelines that have not yet reported completion.
        /// </summary>
        private int m_necessaryCount;

        public void ProcessLevelPro(LevelData _curLevelData)
        {
            s_usePro = true;
            m_timelinesDict = new Dictionary<string, ConcreteEventTimeLine>();
            m_curLvlData = _curLevelData;
            m_curTimeLines = m_curLvlData.InstantiateTimeLines();

            //Subscribe
            m_necessaryCount = m_curTimeLines.Count;
            foreach (ConcreteEventTimeLine timeline in m_curTimeLines)
            {
                // Add throws if two timelines share an id.
                m_timelinesDict.Add(timeline.DataPro.m_id, timeline);
                // Subscribing before Play matters because a timeline with no necessary events
                // reports during Play. With three timelines of which two need nothing, the count
                // is 1 after the loop. With no timelines the count starts at 0, so the event never
                // fires, yet IsAllNecessaryComplete is true.
                timeline.OnAllNecessaryEventsCompleted += OnNecessaryEventsComplete;

                //Play
                timeline.Play();
            }

            ExtractGlobalAnchors();
        }

        private void ExtractGlobalAnchors()
        {
            // The map is cleared rather than replaced. It is only created once some event has an
            // anchor, so it can stay null.
            if(m_anchorPositions != null)
            {
                m_anchorPositions.Clear();
            }

            int timelinesCount = m_curTimeLines.Count;
            
            for (int i = 0; i < timelinesCount; i++)
            {
                ConcreteEventTimeLine timeline = m_curTimeLines[i];
                List<Data.Arena.ArenaEvents.LevelEvent> events = timeline.DataPro.m_LevelEvents;
                int eventsCount = events.Count;

                for (int j = 0; j < eventsCount; j++)
                {
                    Data.Arena.ArenaEvents.LevelEvent levEvent = events[j];

                    if (!string.IsNullOrEmpty(levEvent.m_anchor))
                    {
                        if (m_anchorPositions == null)
                        {
                            m_anchorPositions = new Dictionary<string, EventPositionLight>();
                        }

                        // The frame is the event's index in m_LevelEvents, which matches the
                        // play-list index because Play builds the list in the same order.
                        EventPositionLight positionLight = new EventPositionLight
                        {
                            TimelineId = timeline.DataPro.m_id,
                            TimelineFrame = j,
                        };

                        // A repeated anchor overwrites the earlier entry, so the last timeline and
                        // index scanned win.
                        m_anchorPositions[levEvent.m_anchor] = positionLight;
                    }
                }
            }
        }

        private void OnNecessaryEventsComplete(ConcreteEventTimeLine _timeline)
        {
            m_necessaryCount--;
            if(m_necessaryCount < 0)
            {
                UnityEngine.Debug.LogError("m_necessaryCount < 0 :(");
            }

            if (OnAllNecessaryEventsCompleted != null && m_necessaryCount == 0)
            {
                OnAllNecessaryEventsCompleted();
                // The handlers are dropped so the event fires only once.
                OnAllNecessaryEventsCompleted = null;
            }
        }

        public bool IsAllNecessaryComplete
        {
            get
            {
                return m_necessaryCount == 0;
            }
        }

        public void JumpToFrame(string _targetTimeline, int _targetFrame)
        {
            // Unknown timeline ids are silently ignored, here and in Resume and JumpToPrevFrame.
            if(m_timelinesDict.TryGetValue(_targetTimeline, out var timelines))
            {
                timelines.JumpToFrame(_targetFrame);
            }
        }

        public void JumpToGlobalAnchor(string _anchor)
        {
            if(m_anchorPositions != null && m_anchorPositions.TryGetValue(_anchor, out var position))
            {
                JumpToFrame(position.TimelineId, position.TimelineFrame);
            }
        }

        public void Resume(string _targetTimeline)
        {
            if (m_timelinesDict.TryGetValue(_targetTimeline, out var timelines))
            {
                timelines.Resume();
            }
        }

        public void JumpToPrevFrame(string _targetTimeline)
        {
            if (m_timelinesDict.TryGetValue(_targetTimeline, out var timelines))
            {
                timelines.JumpToPrevFrame();
            }
        }

        public void ApplyTimelinesNavVO(TimeLinesNavVO _nav)
        {
            List<TimeLineGotoVO> goToDatas = _nav.m_gotoDatas;

            // Requests run in list order, and each acts on the state the previous one left.
            for (int i = 0; i < goToDatas.Count; i++)
            {
                TimeLineGotoVO goToData = goToDatas[i];

                switch (goToData.m_gotoType)
                {
                    case GotoType.None:
                        break;

                    case GotoType.CustomFrame:

                        JumpToFrame(goToData.m_targetTimeline, goToData.m_targetFrame);

                        break;

                    case GotoType.Resume:

                        Resume(goToData.m_targetTimeline);

                        break;

                    case GotoType.PrevFrame:

                        JumpToPrevFrame(goToData.m_targetTimeline);

                        break;

                    case GotoType.GlobalAnchor:

                        // For this type, m_targetTimeline holds the anchor name, not a timeline
                        // id.
                        JumpToGlobalAnchor(goToData.m_targetTimeline);

                        break;


                    // Goto types without a case here throw.
                    default:
                        throw new NotImplementedException("goto type not supported");
                }
            }
        }

        private struct EventPositionLight
        {
            public string TimelineId;
            public int TimelineFrame; //this is actually the list index, not a real frame
        }
    }
}
