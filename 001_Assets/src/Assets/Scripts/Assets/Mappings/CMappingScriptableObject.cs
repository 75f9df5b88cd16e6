using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Asset that maps keys to values, kept as two parallel serialized lists.
    /// </summary>
    public abstract class CMappingScriptableObject<TKey, TValue> : ScriptableObject
    {
        public List<TKey> m_keyList = new List<TKey>();
        public List<TValue> m_valList = new List<TValue>();

        public TValue GetValue(TKey _key)
        {
            int idx = m_keyList.IndexOf(_key);
            return idx >= 0 && idx < m_valList.Count ? m_valList[idx] : default(TValue);
        }
    }
}
