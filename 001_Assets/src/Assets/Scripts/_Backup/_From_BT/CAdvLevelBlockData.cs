/*
 * Holds per-object JSON data for an adventure level as a save block, plus a flag for whether the
 * intro has played. At runtime the object data lives in a dictionary keyed by object id. Unity
 * does not serialize dictionaries, so OnBeforeSerialize packs the dictionary into the Json string
 * field and OnAfterDeserialize unpacks it again. The constructor calls Reset, and OnReset clears
 * the dictionary, the string and the flag.
 */
using System;
using System.Collections.Generic;
using Game.Save;
using SimpleJSON;
using UnityEngine;

namespace Game
{
    [AttributeSave(ESaveOption.OPTIONAL | ESaveOption.IGNOREHASH)]
    public class CAdvLevelBlockData : CBlockData, ISerializationCallbackReceiver
    {
        public CAdvLevelBlockData() : base("Adventure", "1.0")
        {
            Reset();
        }

        public override void OnReset()
        {
            m_objectsData.Clear();
            Json = string.Empty;
            IntroPlayed = false;
        }

        /// <summary>
        /// An existing entry with the same id is overwritten rather than rejected.
        /// </summary>
        public void AddObjectData(string objectId, JSONNode objectData)
        {
            m_objectsData[objectId] = objectData;
        }

        public JSONNode GetObjectData(string objectId)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id, so callers can
            // check GetObjectIds first.
            return m_objectsData[objectId];
        }

        public ICollection<string> GetObjectIds()
        {
            // Returns the dictionary's live key view, which changes as objects are added or the
            // data is reset.
            return m_objectsData.Keys;
        }

        [SerializeField]
        private bool bIntroPlayed;

        public bool IntroPlayed
        {
            get
            {
                // In debug start mode the intro always counts as played, whatever value is stored.
                if (CLogicStarter.DebugStart)
                {
                    return true;
                }
                return bIntroPlayed;
            }
            set
            {
                // The field is written and the current save slot marked dirty only on a real
                // change outside debug start, so setting the same value again causes no save.
                if (value != bIntroPlayed && !CLogicStarter.DebugStart)
                {
                    bIntroPlayed = value;
                    CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;
                }
            }
        }

        public string Json = string.Empty;

        private Dictionary<string, JSONNode> m_objectsData = new Dictionary<string, JSONNode>();

        /// <summary>
        /// Json is rebuilt from the whole dictionary each time Unity serializes, so it always
        /// mirrors the latest object data.
        /// </summary>
        public void OnBeforeSerialize()
        {
            JSONNode root = new JSONClass();
            foreach (KeyValuePair<string, JSONNode> objectData in m_objectsData)
            {
                root[objectData.Key] = objectData.Value;
            }

            Json = root.ToString();
        }

        public void OnAfterDeserialize()
        {
            // If parsing fails, the error is logged and root stays null, which leaves the
            // dictionary unchanged. Parsed entries are merged into the existing dictionary, not
            // swapped in for it.
            JSONNode root = null;

            try
            {
                root = JSONNode.Parse(Json);
            }
            catch (Exception e)
            {
                CDralaviaDebug.LogError("Failed deserializing level from json: " + e.ToString());
            }

            if (root != null)
            {
                foreach (string objectId in root.Keys)
                {
                    m_objectsData[objectId] = root[objectId];
                }
            }
        }
    }
}
