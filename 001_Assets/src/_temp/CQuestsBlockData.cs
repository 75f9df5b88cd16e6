/*
 * Save block that holds quest records in a dictionary keyed by uid and flattens them into a list
 * of JSON strings for Unity serialization.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;

using Game.Save;

namespace Game.Save.Data { 
    [AttributeSave(ESaveOption.OPTIONAL | ESaveOption.IGNOREHASH)]
    public class CQuestsBlockData : CBlockData, ISerializationCallbackReceiver {
        /// <summary>
        /// Only this list is serialized: OnBeforeSerialize fills it from the dictionary, and
        /// OnAfterDeserialize parses it back.
        /// </summary>
        [SerializeField]
        private List<string> m_Data;
        private Dictionary<int, CSerializedQuest> m_questsByUID;

		// ==================================
		// ==================================
		public CQuestsBlockData() : base( "Quests", "1.0" ) {
			Reset();
		}

		public override void OnReset() {
            m_Data = new List<string>();
            m_questsByUID = new Dictionary<int, CSerializedQuest>();
        }

        /// <summary>
        /// Entries that share a uid collapse into one, and the last one in the list wins.
        /// </summary>
        public void OnAfterDeserialize() {
            m_questsByUID = new Dictionary<int, CSerializedQuest>();
            foreach (string jsonString in m_Data) {
                CSerializedQuest serial = new CSerializedQuest(JSONNode.Parse(jsonString));
                m_questsByUID[serial.uid] = serial;
            }
        }

        public void OnBeforeSerialize() {
            m_Data = new List<string>();
            foreach (KeyValuePair<int, CSerializedQuest> val in m_questsByUID) {
                JSONNode node = val.Value.ToJSON();
                m_Data.Add(node.ToString());
            }
        }

        public IEnumerable<CSerializedQuest> SerializedQuests {
            get { return m_questsByUID.Values; }
        }

        /// <summary>
        /// Adds the quest, or replaces the stored one with the same uid.
        /// </summary>
        public void UpdateQuest(CSerializedQuest _serial) {
            m_questsByUID[_serial.uid] = _serial;
        }
	}
}
