/*
 * Holds creature shout lists read from XML and picks the ones that fit a situation. LoadFromXML
 * turns each "shouts" child of the root into a CCreatureShoutListData and appends it in document
 * order. FilterShoutLists walks that list and returns the matching entries in the same order. Each
 * entry carries localisation ids, a shout type and two optional factions, which the filter tests
 * against bit masks.
 */
using System.Collections.Generic;
using Dralavia.Xml;
using UnityEngine;

namespace Game.Data
{
    public class CCreatureShoutListData
    {
        public List<int> LocaIds;
        public ECreatureShoutType ShoutType = ECreatureShoutType.NONE;
        public CTypes.EFaction Faction = CTypes.EFaction.NONE;
        public CTypes.EFaction RefersFaction = CTypes.EFaction.NONE;

        /// <summary>
        /// Faction and RefersFaction stay NONE when their attribute is missing or empty, and
        /// FilterShoutLists treats NONE as a wildcard.
        /// </summary>
        public CCreatureShoutListData(XmlElement _xml)
        {
            XmlHelper.ParseEnum(_xml, "type", out ShoutType);

            if (!string.IsNullOrEmpty(_xml.GetAttribute("faction")))
            {
                XmlHelper.ParseEnum(_xml, "faction", out Faction);
            }

            if (!string.IsNullOrEmpty(_xml.GetAttribute("refers_faction")))
            {
                XmlHelper.ParseEnum(_xml, "refers_faction", out RefersFaction);
            }

            string locaIdsString;
            XmlHelper.ParseString(_xml, "loca_list", out locaIdsString);

            LocaIds = CStaticDataManager.ParseIntList(locaIdsString);
        }
    }

    public class CCreatureShoutsConfig
    {
        private List<CCreatureShoutListData> m_ShoutsDatas = new List<CCreatureShoutListData>();

        public void LoadFromXML(XmlDocument _xmlDocument)
        {
            _xmlDocument.DocumentElement.GetChildElementsSafe("shouts").ForEach((_node) =>
            {
                CCreatureShoutListData shoutsData = new CCreatureShoutListData(_node as XmlElement);
                m_ShoutsDatas.Add(shoutsData);
            });
        }

        /// <summary>
        /// Each mask holds one bit per faction at position (int)faction, and a mask of zero turns
        /// that check off.
        /// </summary>
        public class CFilterParams
        {
            public ECreatureShoutType Type = ECreatureShoutType.NONE;
            public int MyFactionMask;
            public int RefersFactionMask;
        }

        /// <summary>
        /// Returns the kept entries in a new list. Only KILL has rules: any other filter type, NONE
        /// included, throws once an entry passes the type check. An empty list returns empty
        /// without throwing.
        /// </summary>
        public List<CCreatureShoutListData> FilterShoutLists(CFilterParams _filter)
        {
            List<CCreatureShoutListData> toRemove = new List<CCreatureShoutListData>();

            foreach (var data in m_ShoutsDatas)
            {
                if (_filter.Type != ECreatureShoutType.NONE && data.ShoutType != _filter.Type)
                {
                    continue; // wrong type
                }

                if (_filter.Type == ECreatureShoutType.KILL)
                {
                    if (_filter.MyFactionMask != 0)
                    {
                        // Shift binds tighter than &, so a faction with value 2 tests bit 4. With
                        // mask 6 that gives 4, and the entry is kept.
                        bool isAllowed = (1 << (int) data.Faction & _filter.MyFactionMask) > 0
                                         || data.Faction == CTypes.EFaction.NONE;
                        if (isAllowed)
                        {
                            toRemove.Add(data);
                            continue;
                        }
                    }

                    // Reached only when the own-faction test did not keep the entry, so an entry
                    // that matches both masks is added once.
                    if (_filter.RefersFactionMask != 0)
                    {
                        bool isAllowed = (1 << (int) data.RefersFaction & _filter.RefersFactionMask) > 0
                                         || data.RefersFaction == CTypes.EFaction.NONE;
                        if (isAllowed)
                        {
                            toRemove.Add(data);
                        }
                    }
                }
                else
                {
                    throw new GameConfigException("TODO: No filter logic for this shout type defined: " + _filter.Type);
                }
            }
            
            return toRemove;
        }
    }
}
