/*
 * Wraps one level of a package. The constructor parses the level JSON immediately through
 * LevelJsonDataWrapper.ReadContents and keeps the result together with the level index, the
 * package id and an optional thumbnail. Callers build runtime timelines from it with
 * InstantiateTimeLines and look up entity data by id.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Assets.LevelManager.EditorSharedClasses;

using Data.Arena;
using static Data.Arena.ArenaEvents;
using Assets.LevelManager.LevelEvents;

using static Game.CTypes;


namespace Assets.LevelManager.LevelDataModel
{
    public class LevelData
    {
        private readonly int m_index;
        private readonly string m_packageId;
        private LevelJsonDataWrapper m_rawLevelData;
        private Sprite m_thumbnail;

        public LevelData(string _jsonData, int _index, string _packageId, Sprite _thumbnail = null)
        {
            m_index = _index;
            m_packageId = _packageId;

            // Parsing happens here, so any exception it raises surfaces from the constructor
            // rather than on first use.
            m_rawLevelData = LevelJsonDataWrapper.ReadContents(_jsonData);
            m_thumbnail = _thumbnail;
        }

        public int LevelIndex
        {
            get { return m_index; }
        }

        public string PackageId
        {
            get { return m_packageId; }
        }

        public SArenaId ArenaId
        {
            // The faction is always LAVA, whatever the package.
            get { return new SArenaId(m_packageId, m_index, EFaction.LAVA); }
        }

        public Sprite Sprite
        {
            get { return m_thumbnail; }
        }

        public LevelJsonDataWrapper Contents
        {
            get { return m_rawLevelData; }
        }

        public List<ConcreteEventTimeLine> InstantiateTimeLines()
        {
            // Calls InstantiateConcrete once per stored timeline on every call, keeping the stored
            // order.
            List<ConcreteEventTimeLine> result = new List<ConcreteEventTimeLine>(m_rawLevelData.EventTimeLines.Count);
            foreach (TimeLine timeLine in m_rawLevelData.EventTimeLines)
            {
                result.Add(timeLine.InstantiateConcrete());
            }
            return result;
        }

        public EntityBase GetEntityDataById(string _entityId)
        {
            // Throws KeyNotFoundException for an unknown id.
            return m_rawLevelData.Entities[_entityId];
        }
    }
}
