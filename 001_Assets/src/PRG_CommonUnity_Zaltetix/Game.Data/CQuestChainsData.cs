/*
 * Holds quest chains parsed from a JSON object whose keys are chain ids and whose values are
 * ordered arrays of quest ids. Lookups answer whether a quest belongs to a chain, where it sits in
 * it, how long a chain is and which quest is at a position. FindChainOfQuest caches each answer,
 * misses included, in a second dictionary. That cache stays valid because the chain data is filled
 * only once, by the constructor.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace Game
{
    public class CQuestChainsData
    {
        private Dictionary<string, List<int>> m_chainData = new Dictionary<string, List<int>>();

        /// <summary>
        /// Cache for FindChainOfQuest. An empty string records that the quest is in no chain.
        /// </summary>
        private Dictionary<int, string> m_chainIdByQuestId = new Dictionary<int, string>();

        public CQuestChainsData(JSONNode _data)
        {
            FromJSON(_data);
        }

        public bool IsQuestInChain(int _questId, string _chainId)
        {
            List<int> chainList = null;

            if (m_chainData.TryGetValue(_chainId, out chainList))
            {
                if (chainList.Contains(_questId))
                    return true;
            }
            return false;
        }

        public int FindIndexOfQuestInChain(int _questId, string _chainId)
        {
            // Returns -1 both for an unknown chain and for a quest missing from it. Otherwise it
            // returns the first index where the quest occurs.
            if (!IsQuestInChain(_questId, _chainId))
                return -1;

            List<int> list = m_chainData[_chainId];
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == _questId)
                    return i;
            }
            return -1;
        }

        public int GetChainLength(string _chainId)
        {
            List<int> list = null;
            if (m_chainData.TryGetValue(_chainId, out list))
                return list.Count;
            return 0;
        }

        public int GetQuestOfChain(string _chainId, int _idx)
        {
            // No checks are made: an unknown chain id or an index outside 0..GetChainLength-1
            // throws.
            return m_chainData[_chainId][_idx];
        }

        public string FindChainOfQuest(int _questId)
        {
            if (m_chainIdByQuestId.ContainsKey(_questId))
                return m_chainIdByQuestId[_questId];

            // On a cache miss, scans every chain. If a quest sits in more than one chain, the
            // first chain met in dictionary enumeration wins and is cached.
            foreach (var chainId in m_chainData)
            {
                foreach (var questId in chainId.Value)
                {
                    if (questId == _questId)
                    {
                        m_chainIdByQuestId[_questId] = chainId.Key;
                        return chainId.Key;
                    }
                }
            }
            m_chainIdByQuestId[_questId] = string.Empty;
            return string.Empty;
        }

        private void FromJSON(JSONNode _data)
        {
            foreach (var chainId in _data.Keys)
            {
                // For example, {"a":[3,7]} gives chain "a" with quests 3 then 7, so
                // FindIndexOfQuestInChain(7, "a") returns 1.
                var quests = _data[chainId].AsArray;

                m_chainData[chainId] = new List<int>();
                for (int i = 0; i < quests.Count; i++)
                {
                    m_chainData[chainId].Add(quests[i].AsInt);
                };
            }
        }
    }
}
