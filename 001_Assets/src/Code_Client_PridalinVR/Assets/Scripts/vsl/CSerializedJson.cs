/*
 * Stores one VSL node's saved state as a map from string keys to SimpleJSON nodes, with typed
 * setters and getters and conversion to and from a JSON object. The "p" key marks the entry as
 * persistent: reading it sets isPersistent, and writing with isPersistent adds it back as true.
 */
namespace Game.VSL.Serialization
{
    using System.Collections.Generic;

    using SimpleJSON;

    using Dralavia.VSL;

    public class CSerializedJsonVSLNode : IVSLSerializable
    {
        public bool isPersistent = false;

        public JSONNode this[string key]
        {
            // Reading a missing key returns null instead of throwing; writing adds a new key or
            // replaces the existing value.
            get
            {
                if (m_Data.ContainsKey(key))
                {
                    return m_Data[key];
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if(m_Data.ContainsKey(key))
                {
                    m_Data[key] = value;
                }
                else
                {
                    m_Data.Add(key, value);
                }
            }
        }

        private Dictionary<string, JSONNode> m_Data = new Dictionary<string, JSONNode>();

        #region Getters/Setters

        public bool HasAnyValues()
        {
            return m_Data.Count > 0;
        }

        public bool HasValue(string key)
        {
            return m_Data.ContainsKey(key);
        }

        /// <summary>
        /// The typed getters index the dictionary directly, so a missing key throws
        /// KeyNotFoundException; check HasValue first.
        /// </summary>
        public bool GetBool(string key)
        {
            return m_Data[key].AsBool;
        }

        public float GetFloat(string key)
        {
            return m_Data[key].AsFloat;
        }

        public int GetInt(string key)
        {
            return m_Data[key].AsInt;
        }

        public string GetString(string key)
        {
            return m_Data[key].Value;
        }

        public void Set(string key, bool value)
        {
            JSONData data = new JSONData(value);
            this[key] = data;
        }

        public void Set(string key, string value)
        {
            JSONData data = new JSONData(value);
            this[key] = data;
        }

        public void Set(string key, float value)
        {
            JSONData data = new JSONData(value);
            this[key] = data;
        }

        public void Set(string key, int value)
        {
            JSONData data = new JSONData(value);
            this[key] = data;
        }

        #endregion

        public void FromJSON(JSONNode _node)
        {
            if (_node.Keys != null)
            {
                foreach (string key in _node.Keys)
                {
                    // Uses Add, so FromJSON expects a fresh instance; a key that is already
                    // present throws ArgumentException.
                    m_Data.Add(key, _node[key]);
                }

                // The "p" entry is also copied into m_Data by the loop above, so ToJSON writes it
                // even apart from the isPersistent check.
                if (_node["p"] != null)
                {
                    isPersistent = true;
                }
            }        
        }

        public JSONNode ToJSON()
        {
            JSONNode json = new JSONClass();

            foreach (KeyValuePair<string, JSONNode> data in m_Data)
            {
                json[data.Key] = data.Value;
            }

            if (isPersistent)
            {
                json["p"].AsBool = true;
            }

            return json;
        }
    }
}
