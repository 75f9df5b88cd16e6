/*
 * Turns a level's JSON into usable objects in two stages. First, JsonUtility fills the public
 * string fields, which themselves hold nested JSON. Then ReadContents decodes those strings into
 * the grid container, the general settings, an entity dictionary keyed by m_entityId, and a list
 * of event timelines. Entities and events are polymorphic, so the concrete type name is cut out of
 * each JSON string and resolved with Type.GetType before a second FromJson call. GetEventsOfType
 * and GetUnitSpawnOrder read only the decoded data, so they give results only on an instance
 * produced by ReadContents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Game;

using Data.Arena;
using static Data.Arena.ArenaEvents;

using static Game.CTypes;


namespace Assets.LevelManager.EditorSharedClasses
{
    public class LevelJsonDataWrapper
    {
        /// <summary>
        /// The public fields hold the serialized form. The private fields below are ignored by
        /// JsonUtility, hold the decoded form, and are filled only by ReadContents.
        /// </summary>
        public string m_gridDatasContainer = "";
        public List<string> m_entitiesJSONs = new List<string>();
        public List<string> m_timeLineJSONs = new List<string>();
        public string m_levelSettingsJSON;

        private Dictionary<string, EntityBase> m_entities = new Dictionary<string, EntityBase>();
        private List<TimeLine> m_eventTimeLines = new List<TimeLine>(10);
        private GridDatasContainer m_gridDatas = new GridDatasContainer();
        private GeneralLevelSettings m_generalLevelSettings;

        public GridDatasContainer GridDatasContainer
        {
            get
            {
                return m_gridDatas;
            }
        }

        public GeneralLevelSettings GeneralLevelSettings
        {
            get
            {
                return m_generalLevelSettings;
            }
        }

        public Dictionary<string, EntityBase> Entities
        {
            get
            {
                return m_entities;
            }
        }

        public List<TimeLine> EventTimeLines
        {
            get
            {
                return m_eventTimeLines;
            }
        }

        private static EntityBase GetEntityByJSON(string entityJSON)
        {
            // The type name sits between the first '[' and the first ']'. IndexOf returns -1 when
            // '[' is absent, which becomes 0 after the +1, and the method then returns null.
            int tIdx = entityJSON.IndexOf("[") + 1;
            if (tIdx == 0)
            {
                return null;
            }

            int tIdx2 = entityJSON.IndexOf("]");
            // Type.GetType resolves a plain name only within the calling assembly and the core
            // library; other types need an assembly-qualified name.
            var entType = Type.GetType(entityJSON.Substring(tIdx, tIdx2 - tIdx));

            return (EntityBase)JsonUtility.FromJson(entityJSON, entType);
        }

        public static LevelJsonDataWrapper ReadContentsByFile(string _target)
        {
            return ReadContents(Helper.ReadFile(_target));
        }

        public static LevelJsonDataWrapper ReadContents(string _json)
        {
            // The public string fields must be populated before any of them is decoded below.
            LevelJsonDataWrapper result = JsonUtility.FromJson<LevelJsonDataWrapper>(_json);
            result.GridDatasContainer.DeserializeLayersData(result.m_gridDatasContainer);

            result.m_generalLevelSettings = JsonUtility.FromJson<GeneralLevelSettings>(result.m_levelSettingsJSON);
            foreach (string entityJSON in result.m_entitiesJSONs)
            {
                EntityBase entity = GetEntityByJSON(entityJSON);
                // Dictionary.Add throws if an entity id repeats.
                result.m_entities.Add(entity.m_entityId, entity);
            }

            foreach (string timeLine in result.m_timeLineJSONs)
            {
                TimeLine.JSONWrapperTimeLine jsTimeLine = JsonUtility.FromJson<TimeLine.JSONWrapperTimeLine>(timeLine);
                TimeLine realTimeLine = new TimeLine();
                realTimeLine.m_id = jsTimeLine.m_id;

                foreach (string levelEvent in jsTimeLine.m_LevelEventsJSONs)
                {
                    //Handle special case
                    LevelEvent parsedEvent = null;
                    // Any event text containing this name takes this path. A wrapper supplies the
                    // event's own JSON and its changed entity's JSON, and the entity is decoded
                    // separately by GetEntityByJSON and attached afterwards.
                    if (levelEvent.IndexOf("EntityStateChangeEvent") != -1)
                    {
                        EntityStateChangeEvent.JSONWrapperStateChange jw = JsonUtility.FromJson<EntityStateChangeEvent.JSONWrapperStateChange>(levelEvent);
                        EntityStateChangeEvent ev = JsonUtility.FromJson<EntityStateChangeEvent>(jw.m_ownJSON);
                        ev.m_changedEntity = GetEntityByJSON(jw.m_changedEntityJSON);
                        parsedEvent = ev;
                    }
                    else
                    {
                        // Other events carry their type name between the first '<' and the first
                        // '>'.
                        int tIdx = levelEvent.IndexOf("<") + 1;
                        int tIdx2 = levelEvent.IndexOf(">");
                        Type eventType = Type.GetType(levelEvent.Substring(tIdx, tIdx2 - tIdx));

                        parsedEvent = (LevelEvent)JsonUtility.FromJson(levelEvent, eventType);
                    }

                    // Events keep the order they had in the JSON array.
                    realTimeLine.m_LevelEvents.Add(parsedEvent);
                }

                result.m_eventTimeLines.Add(realTimeLine);
            }

            return result;
        }

        public List<T> GetEventsOfType<T>() where T : LevelEvent
        {
            List<T> result = new List<T>();
            foreach(TimeLine timeline in EventTimeLines)
            {
                foreach (T element in timeline.GetEventsOfType<T>())
                {
                    // Null entries are dropped. Results follow timeline order first, then each
                    // timeline's own order.
                    if(element != null)
                    {
                        result.Add(element);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects m_overrideUnitType from each player-unit spawn, in event order. A spawn whose
        /// RelatedEntity is not in Entities is skipped.
        /// </summary>
        public List<EUnitType> GetUnitSpawnOrder()
        {
            List<EUnitType> result = new List<EUnitType>(3);

            List<EntitySpawnEvent> spawns = this.GetEventsOfType<EntitySpawnEvent>();

            foreach (EntitySpawnEvent spawnEvent in spawns)
            {
                if(spawnEvent.SelectedEntityType == EntityType.PlayerUnit)
                {
                    EntityBase entity = Entities.GetValueOrNull(spawnEvent.RelatedEntity);
                    if(entity != null)
                    {
                        PlayerUnitEntity playerUnit = entity as PlayerUnitEntity;
                        result.Add(playerUnit.m_overrideUnitType);
                    }
                }
            }

            return result;
        }
    }
}
