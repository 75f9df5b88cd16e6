using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LevelManager.EditorSharedClasses;
using Game.Data;
using Game.Arena;
using UnityEngine;
using System.Xml.Schema;
using static Game.CTypes;
using Assets.LevelManager.LevelEvents;


namespace Data.Arena
{
    /// <summary>
    /// Every class that can be used to configure an arenas events (in the form of
    /// a JSON) is stored here.
    /// </summary>
    public class ArenaEvents
    {
        #region Static Init

        /// <summary>
        /// A dictionary mapping class ids to the IEvent instances respectively
        /// this dictionary is needed to initialize arenas from JSONs and is used in the editor
        /// JSONs consist out of ONLY text therfore they can easily be parsed outside of Unity
        /// and put together in any way using code.
        /// </summary>
        public static Dictionary<string, EventDefinitionBase> s_eventClasses = new Dictionary<string, EventDefinitionBase>()
        {
            { "WaitSecEvent", new EventDefinition<WaitSecEvent>() },
            { "EmptyEvent", new EventDefinition<EmptyEvent>() },
            { "EntitySpawnEvent", new EventDefinition<EntitySpawnEvent>() },
            { "EntityChangeEvent", new EventDefinition<EntityStateChangeEvent>() },
            { "LogEvent", new EventDefinition<LogEvent>() },
            { "ReturnFlowControl", new EventDefinition<ReturnFlowControlEvent>() },
            { "DelayedSessionStart", new EventDefinition<DelayedSessionStartEvent>() },

            { "ControlTimeline", new EventDefinition<GoToEvent>() },

            { "TutorialDialog", new EventDefinition<TutDialogEvent>() },
            { "TutorialCamera", new EventDefinition<TutCamEvent>() },
            { "TutorialInteraction", new EventDefinition<TutInteractionRequestEvent>() },
            { "TutorialLockInput", new EventDefinition<TutLockInputEvent>() },

            { "TutorialWaitFor", new EventDefinition<WaitForEvent>() },
        };

        /// <summary>
        /// Each entry in s_eventClasses is one shared definition object. Instantiate hands out a
        /// fresh event on every call, so the definitions hold no per-event state. A new event type
        /// can only be created by key once it is added to the map. A key need not match the class
        /// name ("EntityChangeEvent" builds an EntityStateChangeEvent), and renaming a key breaks
        /// JSON that stores the old one.
        /// </summary>
        public abstract class EventDefinitionBase
        {
            /// <summary>
            /// Creates a new instance
            /// </summary>
            /// <returns></returns>
            public abstract LevelEvent Instantiate();
        }

        /// <summary>
        /// T needs a parameterless constructor; that constructor sets the event's defaults, such as
        /// m_idString.
        /// </summary>
        public class EventDefinition<T> : EventDefinitionBase where T : LevelEvent, new()
        {
            /// <summary>
            /// Creates a new instance
            /// </summary>
            /// <returns></returns>
            public override LevelEvent Instantiate()
            {
                return new T();
            }
        }

        #endregion

        /// <summary>
        /// A definition of a TimeLine as a part of an ArenaEvents, consisting out of IEvents.
        /// IEvents represent events that get fired in Line after each other, not at once
        /// (therfore Event). Actions that should be executed at the same time, like spawning
        /// two enemys in the same round, need to be definied in different lines, which also
        /// forces you to think on your turn based gameplay logic.
        /// (ie spawning two enemys will take two times the number of turns the player needs
        /// before the player can start killing one)
        /// </summary>
        [Serializable]
        public class TimeLine
        {
            /// <summary>
            /// JsonUtility does not serialize a list of an abstract type polymorphically. So each
            /// event is stored as its own JSON string, written by its own ToJSON override.
            /// </summary>
            [Serializable]
            public class JSONWrapperTimeLine
            {
                public string m_id;
                public List<string> m_LevelEventsJSONs = new List<string>(10);
            }

            /// <summary>
            /// Shared by all timelines and never reset here, so default ids depend on creation
            /// order: the third timeline created gets "Timeline 2".
            /// </summary>
            private static int m_instanceCounter = 0;
            public string m_id;
            public List<LevelEvent> m_LevelEvents = new List<LevelEvent>(10);

            public TimeLine()
            {
                m_id = string.Format("Timeline {0}", m_instanceCounter++);
            }

            /// <summary>
            /// Returns a new list in timeline order. Events of subclasses of T are included.
            /// </summary>
            public List<T> GetEventsOfType<T>() where T : LevelEvent
            {
                List<T> targetCasts = new List<T>();
                foreach (var evt in m_LevelEvents)
                {
                    if (evt is T)
                        targetCasts.Add(evt as T);
                }

                return targetCasts;
            }

            /// <summary>
            /// Event order in the JSON matches m_LevelEvents.
            /// </summary>
            public string ToJSON()
            {
                JSONWrapperTimeLine wrapper = new JSONWrapperTimeLine();
                wrapper.m_id = m_id;
                foreach (var evt in m_LevelEvents)
                {
                    wrapper.m_LevelEventsJSONs.Add(evt.ToJSON());
                }
                return JsonUtility.ToJson(wrapper);
            }

            /// <summary>
            /// Counts every event whose IsNecessary is set. It returns 0 for an empty timeline.
            /// </summary>
            public int UncompletedNecessaryEventCount
            {
                get
                {
                    int necessaryUncompletedCount = 0;
                    for(int i=0; i<m_LevelEvents.Count; i++)
                    {
                        if(m_LevelEvents[i].IsNecessary)
                        {
                            necessaryUncompletedCount++;
                        }
                    }
                    return necessaryUncompletedCount;
                }
            }

            /// <summary>
            /// The concrete timeline refers to this definition, not to a copy.
            /// </summary>
            public ConcreteEventTimeLine InstantiateConcrete()
            {
                var concrete = new ConcreteEventTimeLine();
                concrete.DataPro = this;
                return concrete;
            }

            public int PassengerFromToEventsAmount
            {
                get
                {
                    int result = 0;
                    for (int i = 0; i < m_LevelEvents.Count; ++i)
                    {
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// The base event class. Each event needs to be derived from this class and implement
        /// the instantiateConcreteEvent() function.
        /// </summary>
        [Serializable]
        public abstract class LevelEvent
        {
            /// <summary>
            /// Set in the constructor to the runtime type in angle brackets, for example
            /// "&lt;Data.Arena.ArenaEvents+LogEvent&gt;". This is not the same as the
            /// s_eventClasses keys.
            /// </summary>
            public string m_classId;
            public string m_selectionType;

            /// <summary>
            /// JsonUtility writes only public fields and [SerializeField] fields. So these backing
            /// fields, m_idString, DisplayIdString and IsNecessary are not in an event's JSON.
            /// </summary>
            private string m_labeledIdString;
            private string m_myIdString;

            public string m_anchor;
            /// <summary>
            /// While m_anchor is non-empty, the getter returns the label with a trailing "*". For
            /// example, a set value of "LOG" with anchor "A" reads as "LOG*".
            /// </summary>
            public string m_idString
            {
                get
                {
                    if (!String.IsNullOrEmpty(m_anchor))
                        return m_labeledIdString;
                    return m_myIdString;
                }
                set
                {
                    m_myIdString = value;
                    m_labeledIdString = value + "*";
                    // DisplayIdString is taken from the anchor state at the moment of setting.
                    // Changing m_anchor afterwards does not update it until m_idString is set
                    // again.
                    DisplayIdString = m_idString;
                }
            }

            virtual public string DisplayIdString { get; set; }

            /// <summary>
            /// This flag displays whether an event was completed for a arena to be finished.
            /// Interrupting events cause an arena to complete, die events need to be completed
            /// for an arena to finish.
            /// </summary>
            public bool IsNecessary { get; protected set; }

            public bool m_stopOnComplete;
            virtual public bool IsTimelineEvent { get { return false; } }
            virtual public string RelatedPosition { get { return string.Empty; } }
            virtual public string RelatedEntity { get { return string.Empty; } }

            /// <summary>
            /// Runs before the derived constructors, so they can overwrite the id string.
            /// </summary>
            protected LevelEvent()
            {
                m_classId = "<" + this.GetType() + ">";
            }

            /// <summary>
            /// This function makes events able to instanciate a script from a definition
            /// in this dataset at runtime. Other effects / values are handles in ConcreteLevelEvent
            /// like LogToConsole or a Wait.
            /// </summary>
            /// A default implemenation might be a shortcut to a factory method that returns a concrete
            /// pendant to a class in this file.
            /// <returns></returns>
            abstract public ConcreteLevelEvent InstanciateConcreteEvent();

            /// <summary>
            /// This function should be overwritten by every events, because otherwise
            /// the generic copy deep copy would not copy non-Unity types. This function is also
            /// used to instantiated copies of IEntities that get not instantiated at the start
            /// of the game and are instead added during the game.
            /// </summary>
            /// <returns></returns>
            virtual public LevelEvent Clone()
            {
                // MemberwiseClone is shallow: reference fields such as m_changedEntity end up
                // shared by the original and the clone. Override this where a clone needs its own
                // copies.
                return (LevelEvent) this.MemberwiseClone();
            }

            /// <summary>
            /// Serializes the public fields of the runtime type.
            /// </summary>
            virtual public string ToJSON()
            {
                return JsonUtility.ToJson(this);
            }
        }

        [Serializable]
        public class WaitSecEvent : ArenaEvents.LevelEvent
        {
            public WaitSecEvent()
            {
                m_idString = "(1)";
            }

            public bool m_random;
            public int m_seconds = 1;
            public int m_rndSecondsFrom = 1;
            public int m_rndSecondsTo = 5;
            private bool m_refreshDisplay = true;

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteWaitEvent concrete = new ConcreteWaitEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class EntitySpawnEvent : ArenaEvents.LevelEvent
        {
            /// <summary>
            /// Shared by all spawn events. Each construction and each clone takes the next id: the
            /// first spawn event created gets "E0", the next "E1".
            /// </summary>
            private static int m_instanceCount = 0;
            private static string[] m_entityTypes;

            public EntitySpawnEvent()
            {
                m_idString = "SPW";

                // Constructor bodies run after field initializers, so this replaces the "E1"
                // initializer.
                m_entityId = GetNextInstanceId();

                m_entityTypes = Enum.GetNames(typeof(EntityType));
            }

            public static string GetNextInstanceId()
            {
                return string.Format("E{0}", (m_instanceCount++));
            }

            public int m_selEntityType;

            /// <summary>
            /// Stored as an int so it serializes. The cast does not check that the value is a
            /// defined EntityType.
            /// </summary>
            public EntityType SelectedEntityType { get { return (EntityType)m_selEntityType; } }
            public string m_entityId = "E1";

            public string m_spawnPos;

            public Game.Arena.SGridCoord m_gridCoord = SGridCoord.Invalid;

            override public string RelatedPosition
            {
                get
                {
                    return m_spawnPos;
                }
            }

            override public string RelatedEntity
            {
                get
                {
                    return m_entityId;
                }
            }

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteEntitySpawnEvent concrete = new ConcreteEntitySpawnEvent();
                concrete.DataPro = this;
                return concrete;
            }

            /// <summary>
            /// A clone gets a fresh entity id, so it does not spawn under the same id as its
            /// source.
            /// </summary>
            override public LevelEvent Clone()
            {
                var concrete = (EntitySpawnEvent) base.Clone();
                concrete.m_entityId = GetNextInstanceId();

                return concrete;
            }
        }

        [Serializable]
        public class EntityStateChangeEvent : ArenaEvents.LevelEvent
        {
            /// <summary>
            /// m_changedEntity is serialized on its own, with its runtime type, and kept as a
            /// string next to the event's own JSON.
            /// </summary>
            public class JSONWrapperStateChange
            {
                public string m_classId;
                public string m_ownJSON;
                public string m_changedEntityJSON;
            }
            
            public EntityStateChangeEvent()
            {
                m_idString = "STAT";
            }

            // Entities on an arena should only be changed using this function.
            // Since entity classes change for every level global changes are not
            // But since this could cause some irritation this class has been created
            public EntityBase m_changedEntity;

            public string m_entityId = "E1";
            public bool m_useDashCam = true;
            public bool m_returnFlowControlAfter = true;

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteEntityStateChangeEvent concrete = new ConcreteEntityStateChangeEvent();
                concrete.DataPro = this;
                return concrete;
            }

            override public string RelatedEntity
            {
                get
                {
                    return m_entityId;
                }
            }

            override public string ToJSON()
            {

                JSONWrapperStateChange wrapper = new JSONWrapperStateChange();
                // Unlike the base m_classId, this holds the plain type name without angle
                // brackets.
                wrapper.m_classId = this.GetType().ToString();
                wrapper.m_ownJSON = JsonUtility.ToJson(this);
                wrapper.m_changedEntityJSON = JsonUtility.ToJson(m_changedEntity);
                return JsonUtility.ToJson(wrapper);
            }
        }
        
        [Serializable]
        public class RepeatEvent : ArenaEvents.LevelEvent
        {
            private enum RepeatType { single, yoyo };

            public RepeatEvent()
            {
                m_idString = "REP";
            }

            public int m_repeatTimes = -1;
            public int m_setRepeatType = 0;
            public int m_repeatIdx = -1;
            public int m_delay = 0;
            public string m_repeatTargetAnchor = "";

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteRepeatEvent concrete = new ConcreteRepeatEvent();
                concrete.DataPro = this;
                return concrete;
            }
            /// <summary>
            /// Marks this as a timeline event; the base class returns false.
            /// </summary>
            override public bool IsTimelineEvent { get { return true;  } }
        }

        [Serializable]
        public class LogicEventTimeline : ArenaEvents.LevelEvent
        {
            public enum ConditionType { None, Flag, EntitySeen };

            public LogicEventTimeline()
            {
                m_idString = "IF_GO";
            }

            public string m_flag;
            public ConditionType m_conditionType = ConditionType.Flag;
            public bool m_flagValue = true;

            public TimeLinesNavVO m_timelineNavConditionMet = new TimeLinesNavVO();
            /// <summary>
            /// A failed condition defaults to GotoType.None, while a met condition uses the default
            /// navigation.
            /// </summary>
            public TimeLinesNavVO m_timelineNavConditionFail = new TimeLinesNavVO(GotoType.None);

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteLogicEventTimeline concrete = new ConcreteLogicEventTimeline();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class GoToEvent : ArenaEvents.LevelEvent
        {
            public GoToEvent()
            {
                m_idString = "GOTO";
            }

            public TimeLinesNavVO m_timeLineNav = new TimeLinesNavVO();

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteGoToEvent concrete = new ConcreteGoToEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class TimelinePlayDirectionEvent : ArenaEvents.LevelEvent
        {
            public enum PlayDirection { left, right }

            public TimelinePlayDirectionEvent()
            {
                m_idString = "DIR";
            }

            public int m_directionType;

            /// <summary>
            /// Marks this as a timeline event; the base class returns false.
            /// </summary>
            override public bool IsTimelineEvent { get { return true; } }

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteTimelinePlayDirectionEvent concrete = new ConcreteTimelinePlayDirectionEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class WaitForEvent : ArenaEvents.LevelEvent
        {
            public WaitForEvent()
            {
                m_idString = "EVT";
            }

            public enum WaitForType
            {
                PlayerGetsControl,
                AIUnitTurnStarts,
                PhaseStarted,
                PlayerUnitTurnStarts,
                TriggerHandled,
                AIUnitActionDone,
                PlayerUnitActionDone,
                PhaseCompleted,
                EntityChangedState,
                BlockedDamage,
                GateClosed,
                SpikeTriggered,
            }

            public enum WaitForEventBehaviour
            {
                ContinueThisTimelineOnEvent,
                PlayOtherTimelineOnEvent
            }

            public WaitForEventBehaviour m_behaviour;
            
            public WaitForType m_type;
            public bool m_continueWhileWait = false;
            public EAIAction m_aiAction;
            public EPlayerAction m_playerAction;
            public EPhaseType m_phaseType;

            /// <summary>
            /// Defaults to GotoType.Resume.
            /// </summary>
            public TimeLinesNavVO m_timeLineNav = new TimeLinesNavVO(GotoType.Resume);

            public int m_round = -1;

            public string m_entityId;

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteWaitForEvent concrete = new ConcreteWaitForEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class EmptyEvent : ArenaEvents.LevelEvent
        {
            public EmptyEvent()
            {
                m_idString = ".";
                // The only event shown that sets m_stopOnComplete in its constructor.
                m_stopOnComplete = true;
            }

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteEmptyEvent concrete = new ConcreteEmptyEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        /// <summary>
        /// The LogEvent will log into the console. Because of cirumstance the type of
        /// logging can be configured. For annnoying messages (useful debug information)
        /// loudness can be set to kDebug
        /// </summary>
        [Serializable]
        public class LogEvent : ArenaEvents.LevelEvent
        {
            public LogEvent()
            {
                m_idString = "LOG";
            }

            public string m_message = "LOG MESSAGE";

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                ConcreteLogEvent concrete = new ConcreteLogEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class ReturnFlowControlEvent : ArenaEvents.LevelEvent
        {
            public ReturnFlowControlEvent()
            {
                m_idString = "RET";
            }

            public Boolean m_useCam = true;
            

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                var concrete = new ConcreteEventReturnFlowControl();
                concrete.DataPro = this;
                return concrete;
            }
        }

        #region Tutorial Prototype
        [Serializable]
        public class TutDialogEvent : ArenaEvents.LevelEvent
        {
            public TutDialogEvent()
            {
                m_idString = "TUT_DLG";
            }

            public string m_dialogId = "TODO";

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                var concrete = new ConcreteTutDialogEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class TutCamEvent : ArenaEvents.LevelEvent
        {
            public TutCamEvent()
            {
                m_idString = "TUT_CAM";
            }

            public enum ETarget
            {
                Position,
                Entity
            }

            public string m_targetPosition;
            public ETarget m_targetType;
            public Boolean m_animated = true;

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                var concrete = new ConcreteTutCamEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class DelayedSessionStartEvent : ArenaEvents.LevelEvent
        {
            public DelayedSessionStartEvent()
            {
                m_idString = "START";
            }

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                var concrete = new ConcreteDelayedSessionStartEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class TutInteractionRequestEvent : ArenaEvents.LevelEvent
        {
            public TutInteractionRequestEvent()
            {
                m_idString = "TUT_DO";
            }

            public string m_position;

            public enum EInteractionRequest
            {
                None,
                SelectGridPos,
                SkipTurn,
                SelectCreatureAction,
                SelectEntity,
                ConfirmFaker
            }

            public EInteractionRequest m_interaction;
            public EBehaviourMode m_creatureAction;

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                var concrete = new ConcreteTutInteractionRequestEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }

        [Serializable]
        public class TutLockInputEvent : ArenaEvents.LevelEvent
        {
            public TutLockInputEvent()
            {
                m_idString = "INPUT";
            }

            /// <summary>
            /// GUI | GRID = 3 locks both. The default 0 matches no member and locks neither.
            /// </summary>
            [Flags]
            public enum ELockMode
            {
                GUI = 1,
                GRID = 2,
            }
            public ELockMode m_lockMode;

            override public ConcreteLevelEvent InstanciateConcreteEvent()
            {
                var concrete = new ConcreteTutLockInputEvent();
                concrete.DataPro = this;
                return concrete;
            }
        }
        #endregion
    }
}
