/*
 * Drives the level's event timelines for an arena session. It instantiates and starts them, spawns
 * the builder's requested entities and indexes named anchors, then either waits for a delayed
 * session start event or starts the game at once. Afterwards it applies timeline navigation data:
 * it jumps, resumes or steps timelines by id and sends queued messages to entities one after
 * another, with each message's callback starting the next. It also counts timeline completion
 * reports and fires OnAllNecessaryEventsCompleted when the count reaches zero. ProcessLevel must
 * run before the other methods, because it creates the timeline list and dictionary they read.
 */
using System;
using System.Collections.Generic;
using static Data.Arena.ArenaEvents;
using Data.Arena;
using UnityEngine;
using Assets.LevelManager.LevelEvents;
using Assets.LevelManager.EditorSharedClasses;

namespace Game.Arena
{
    public class CEventController : CSessionControllerBase
    {
        /// <summary>
        /// Raised once, when the count of pending timelines reaches zero; its subscribers are then
        /// dropped.
        /// </summary>
        public event Action OnAllNecessaryEventsCompleted;

        // only evaluated at game start
        private List<ConcreteEventTimeLine> m_curTimeLines;
        /// <summary>
        /// Timelines keyed by their data id and filled in ProcessLevel, where a repeated id would
        /// throw on Add.
        /// </summary>
        private Dictionary<string, ConcreteEventTimeLine> m_timelinesDict;
        /// <summary>
        /// Maps an anchor name to its timeline and event index; stays null until the first anchor
        /// is found.
        /// </summary>
        private Dictionary<string, EventPosition> m_anchorPositions;

        /// <summary>
        /// Starts at the number of timelines and drops by one for each completion report.
        /// </summary>
        private int m_necessaryCount;

        public void ProcessLevel(Action _startGameLogicTrigger)
        {
            m_timelinesDict = new Dictionary<string, ConcreteEventTimeLine>();
            m_curTimeLines = LevelData.InstantiateTimeLines();
            // Every instantiated timeline counts as pending.
            m_necessaryCount = m_curTimeLines.Count;
            foreach (var timeline in m_curTimeLines)
            {
                m_timelinesDict.Add(timeline.DataPro.m_id, timeline);
                // Subscribing before Play means a completion reported during Play is still
                // counted.
                timeline.OnAllNecessaryEventsCompleted += OnNecessaryEventsComplete;
                timeline.Play();
            }

            // Entities are spawned after all timelines are playing, and before anchors are indexed
            // and the start trigger is wired.
            ProcessSpawnRequests();

            ExtractGlobalAnchors();

            // When a delayed-start event exists, the game starts only once that event executes;
            // otherwise the trigger runs now. Only the first such event across the timelines is
            // used.
            ConcreteDelayedSessionStartEvent sessionStartEvent = GetFirstEventInstanceOfType<ConcreteDelayedSessionStartEvent>();

            if (sessionStartEvent != null)
            {
                sessionStartEvent.OnExecuted += _startGameLogicTrigger;
            }
            else
            {
                _startGameLogicTrigger.InvokeIfNotNull();
            }
        }
        
        private void ProcessSpawnRequests()
        {
            // Each builder request is spawned with its own entity data and position, so
            // SpawnEntityRequest does not look the data up by id.
            foreach (var spawnReq in CArenaBuilder.Instance.SpawnRequests)
            {
                EntityBase entityToSpawn = spawnReq.EntityData;
                EntitySpawnEvent spawnEvent = new EntitySpawnEvent();
                spawnEvent.m_gridCoord = spawnReq.SpawnPosition;
                spawnEvent.m_entityId = entityToSpawn.m_entityId;
                Session.EntityController.SpawnEntityRequest(spawnEvent, entityToSpawn);
            }
        }

        public List<T> GetArenaEventsOfType<T>(string _timeLineId) where T : LevelEvent
        {
            ConcreteEventTimeLine temp;
            // An unknown timeline id returns null rather than an empty list, so callers must check
            // the result.
            if (m_timelinesDict.TryGetValue(_timeLineId, out temp))
            {
                return temp.GetArenaEventsOfType<T>();
            }

            return null;
        }

        private void ExtractGlobalAnchors()
        {
            // Existing anchors are cleared, but the dictionary itself is kept.
            m_anchorPositions?.Clear();

            for (int i = 0, count = m_curTimeLines.Count; i < count; i++)
            {
                var timeLine = m_curTimeLines[i];
                List<LevelEvent> levelEvents = timeLine.DataPro.m_LevelEvents;
                for (int k = 0, kcount = levelEvents.Count; k < kcount; k++)
                {
                    var ev = levelEvents[k];
                    // Events without an anchor are skipped; when an anchor repeats, the last
                    // timeline and event in iteration order wins.
                    if (!string.IsNullOrEmpty(ev.m_anchor))
                    {
                        if (m_anchorPositions == null)
                        {
                            m_anchorPositions = new Dictionary<string, EventPosition>();
                        }

                        // TimelineFrame is the event's index in the timeline's data; for example,
                        // the third event gives frame 2.
                        EventPosition pos = new EventPosition()
                        {
                            TimelineId = timeLine.DataPro.m_id,
                            TimelineFrame = k
                        };

                        m_anchorPositions[ev.m_anchor] = pos;
                    }
                }
            }
        }

        struct EventPosition
        {
            public string TimelineId;
            public int TimelineFrame;
        }

        private void OnNecessaryEventsComplete(ConcreteEventTimeLine _timeline)
        {
            // A count below zero means more completion reports than timelines. It is logged as an
            // error and does not stop the check below.
            m_necessaryCount--;
            if (m_necessaryCount < 0)
            {
                Debug.LogError("m_necessaryCount < 0 :(");
            }

            // The event fires only at exactly zero and is then cleared, so it runs at most once
            // even if further reports arrive.
            if (OnAllNecessaryEventsCompleted != null && m_necessaryCount == 0)
            {
                OnAllNecessaryEventsCompleted();
                OnAllNecessaryEventsCompleted = null;
            }
        }

        public bool IsAllNecessaryComplete { get { return m_necessaryCount == 0; } }

        public void JumpToFrame(string _targetTimeline, int _targetFrame)
        {
            ConcreteEventTimeLine timeline;
            if (m_timelinesDict.TryGetValue(_targetTimeline, out timeline))
            {
                timeline.JumpToFrame(_targetFrame);
            }
        }

        public void JumpToGlobalAnchor(string _anchor)
        {
            EventPosition position;
            // Unknown anchors, or a level with no anchors at all, are ignored.
            if (m_anchorPositions != null && m_anchorPositions.TryGetValue(_anchor, out position))
            {
                JumpToFrame(position.TimelineId, position.TimelineFrame);
            }
        }

        public void Resume(string _targetTimeline)
        {
            ConcreteEventTimeLine timeline;
            if (m_timelinesDict.TryGetValue(_targetTimeline, out timeline))
            {
                timeline.Resume();
            }
        }

        public void JumpToPrevFrame(string _targetTimeline)
        {
            ConcreteEventTimeLine timeline;
            if (m_timelinesDict.TryGetValue(_targetTimeline, out timeline))
            {
                timeline.JumpToPrevFrame();
            }
        }

        /// <summary>
        /// Shared buffer of pending entity messages, which ProcessMessageSequence drains from the
        /// front.
        /// </summary>
        List<TimeLineGotoVO> m_messageSequenceTmp = new List<TimeLineGotoVO>();

        /// <summary>
        /// Will process timeline navigations for all events inside the timeline, including messaging
        /// </summary>
        public void ApplyTimelinesNavVO(TimeLinesNavVO _nav)
        {
            List<TimeLineGotoVO> gotoData = _nav.m_gotoDatas;
            // Messages are collected during the loop and sent only after all jumps, resumes and
            // frame steps are applied; they keep their order from the navigation list.
            m_messageSequenceTmp.Clear();
            for (int i = 0; i < gotoData.Count; i++)
            {
                var navData = gotoData[i];
                switch (navData.m_gotoType)
                {
                    case GotoType.None:
                        break;
                    case GotoType.CustomFrame:
                        JumpToFrame(navData.m_targetTimeline, navData.m_targetFrame);
                        break;
                    case GotoType.Resume:
                        Resume(navData.m_targetTimeline);
                        break;
                    case GotoType.PrevFrame:
                        JumpToPrevFrame(navData.m_targetTimeline);
                        break;
                    case GotoType.GlobalAnchor:
                        // For this goto type, m_targetTimeline holds the anchor name, not a
                        // timeline id.
                        JumpToGlobalAnchor(navData.m_targetTimeline);
                        break;
                    case GotoType.MessageToEntity:
                        m_messageSequenceTmp.Add(navData);
                        break;
                    default:
                        // Unknown goto types throw, so any new enum value must be handled here.
                        throw new NotImplementedException("goto type not supported");
                }
            }

            // When there are no messages, nothing is dispatched and flow control is not returned
            // from here.
            if (m_messageSequenceTmp.Count > 0)
            {
                ProcessMessageSequence();
            }
        }

        private void ProcessMessageSequence()
        {
            // Reached after the last message's callback. Control returns through
            // RETURN_FLOW_CONTROL, and when an active unit exists, its tile is focused first (1f
            // is passed to FocusGridTile).
            if (m_messageSequenceTmp.Count == 0)
            {
                ConcreteEntityUnit activeUnit = CSessionDataProviderGameState.GetCurrentActiveUnit(CArenaSession.Instance);
                if (activeUnit)
                {
                    CArenaSession.Instance.UIController.FocusGridTile(activeUnit.GridPos
                        , () => { EventBusExtensions.Dispatch(INGAME_EVENT.RETURN_FLOW_CONTROL); }
                        , 1f);
                }
                else
                {
                    EventBusExtensions.Dispatch(INGAME_EVENT.RETURN_FLOW_CONTROL);
                }
                return;
            }

            // The head is removed before sending, so the callback, which re-enters this method,
            // sees only the rest. For example, with messages to a and b: a is sent, a's callback
            // sends b, and b's callback reaches the empty branch.
            var next = m_messageSequenceTmp[0];
            m_messageSequenceTmp.RemoveAt(0);
            MessageToEntity(next.m_targetEntity, next.m_messageType, ProcessMessageSequence);
        }

        private void MessageToEntity(string _targetEntityId, EntityMessageType _messageType, Action _callBack)
        {
            ConcreteEntity controlledEntity = CArenaSession.Instance.EntityController.GetEntity(_targetEntityId);
            CDralaviaDebug.Assert(controlledEntity != null, "entity {0} so send message to not found!".ReplaceTag(_targetEntityId));

            // Only a found entity receives the message, together with the callback that continues
            // the sequence.
            if (controlledEntity)
            {
                controlledEntity.ProcessMessage(_messageType, _callBack);
            }
        }

        /// <summary>
        /// Checks through the jump data for entity messages or entity state changes. This means that the enemy AI will be disabled and the draggable handle
        /// will be greyed out for all the affected entities
        /// </summary>
        /// <param name="_timeLineNavigations"></param>
        /// <returns>A hashset of ids of entities that are controlled by level events. They will be skipped by the CEctionQueueController </returns>
        public HashSet<string> GetControlledEntities(List<TimeLineGotoVO> _timeLineNavigations)
        {
            HashSet<string> controlledEntities = new HashSet<string>();
            HashSet<string> controlledTimelines = new HashSet<string>();
            //get all the timelines that are jumped to or resumed. Get all the entities that will be controlled via messages
            foreach (var navData in _timeLineNavigations)
            {
                // None entries are ignored. Message entries name entities directly, and every
                // other type names a timeline whose state-change events are checked below.
                if (navData.m_gotoType == GotoType.None)
                {
                    continue;
                }

                if(navData.m_gotoType == GotoType.MessageToEntity)
                {
                    controlledEntities.Add(navData.m_targetEntity);
                }
                else
                {
                    controlledTimelines.Add(navData.m_targetTimeline);
                }
            }

            // The set ensures each timeline is checked once, and unknown ids return null and are
            // skipped. For example, a message to a plus a resume of a timeline that changes b's
            // state yields {a, b}.
            foreach (var controlledTimelineId in controlledTimelines)
            {
                //of the retrieved timelines, check which events that will trigger entity state changes
                var entityStateChanges = GetArenaEventsOfType<EntityStateChangeEvent>(controlledTimelineId);
                if(entityStateChanges == null)
                {
                    continue;
                }
                foreach (var entityStateChange in entityStateChanges)
                {
                    controlledEntities.Add(entityStateChange.m_entityId);
                }
            }

            return controlledEntities; 
        }

        private List<T> GetEventInstanceOfType<T>() where T : ConcreteLevelEvent
        {
            List<T> resultEvents = new List<T>();

            // Collects matching events from every timeline, in timeline order.
            foreach (var timeline in m_curTimeLines)
            {
                List<T> events = timeline.GetConcreteEventsOfType<T>();
                resultEvents.AddRange(events);
            }

            return resultEvents;
        }

        private T GetFirstEventInstanceOfType<T>() where T : ConcreteLevelEvent
        {
            // Searches the timelines in list order and returns the first match, or null when none
            // has one.
            foreach (var timeline in m_curTimeLines)
            {
                T temp = timeline.GetFirstConcreteEventsOfType<T>();
                if (temp != null)
                {
                    return temp;
                }
            }

            return null;
        }
    }
}
