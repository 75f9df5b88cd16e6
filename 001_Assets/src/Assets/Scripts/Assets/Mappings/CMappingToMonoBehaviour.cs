using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Scene component that maps keys to values, kept as two parallel serialized lists.
    /// </summary>
    public abstract class CMappingToMonoBehaviour<TKey, TValue> : MonoBehaviour where TValue : Component
    {
        public List<TKey> m_keyList = new List<TKey>();
        public List<TValue> m_valList = new List<TValue>();

        public bool ContainsKey(TKey _key)
        {
            return m_keyList.Contains(_key);
        }

        public TValue GetValue(TKey _key)
        {
            int idx = m_keyList.IndexOf(_key);
            return idx >= 0 && idx < m_valList.Count ? m_valList[idx] : default(TValue);
        }

        /// <summary>
        /// Shows or hides the object of the value mapped to _key; _exclusive hides the objects of all other values.
        /// </summary>
        public void Activate(TKey _key, bool _active, bool _exclusive)
        {
            for (int i = 0; i < m_keyList.Count && i < m_valList.Count; i++)
            {
                if (m_keyList[i].Equals(_key))
                    m_valList[i].gameObject.SetActive(_active);
                else if (_exclusive)
                    m_valList[i].gameObject.SetActive(false);
            }
        }
    }
}
