/*
 * Loads dialogs from XML and returns the text entries meant for a given faction. CDialogsConfig
 * maps each "dialog" child of the root to a CDialogData, keyed by its id. Each CDialogData reads
 * one CEntry per child node, holding a localisation id, a speaker and a faction bit mask that
 * GetEntries tests.
 */
using System.Collections.Generic;
using EnumExtensions;
using Dralavia.Xml;

namespace Game.Data
{
    public class CDialogData
    {
        public class CEntry
        {
            public int LocaId;
            public CTypes.EUnitType Speaker;
            /// <summary>
            /// Holds one bit per faction at position (int)faction.
            /// </summary>
            public int FactionMask;
        }

        public string DialogId;
        private List<CEntry> m_TextEntries = new List<CEntry>();

        public CDialogData(XmlElement _xml)
        {
            XmlHelper.ParseString(_xml, "id", out DialogId);

            foreach (var n in _xml.ChildNodes)
            {
                CEntry entry = new CEntry();
                var xmlChildNode = (XmlElement) n;
                entry.LocaId = xmlChildNode.GetInt("loca", false, 0);
                string speakerJsonName = xmlChildNode.GetString("speaker", true, null);
                // An empty speaker, or one equal to Constants.DEFAULT_SPEAKER_ID after
                // lowercasing, maps to NONE.
                if (string.IsNullOrEmpty(speakerJsonName) ||
                    speakerJsonName.ToLowerInvariant() == Constants.DEFAULT_SPEAKER_ID)
                {
                    entry.Speaker = CTypes.EUnitType.NONE;
                }
                else
                {
                    entry.Speaker = speakerJsonName.ToEnum<CTypes.EUnitType>();
                }

                string faction = xmlChildNode.GetString("faction", true, string.Empty);
                if (!string.IsNullOrEmpty(faction))
                {
                    var factions = CStaticDataManager.ParseStringList(faction);
                    foreach (var str in factions)
                    {
                        CTypes.EFaction enumFaction = str.ToEnum<CTypes.EFaction>();
                        // Listed factions with values 1 and 3 yield 2 | 8 = 10.
                        entry.FactionMask |= (1 << ((int) enumFaction));
                    }
                }
                else
                {
                    // With no faction attribute the mask is 15, so factions with values 0 to 3 all
                    // match in GetEntries.
                    entry.FactionMask = 15;
                }

                m_TextEntries.Add(entry);
            }
        }

        /// <summary>
        /// NONE returns every entry. Any other faction returns only entries whose mask has that
        /// faction's bit. Results come in load order in a new list.
        /// </summary>
        public List<CEntry> GetEntries(CTypes.EFaction _faction)
        {
            List<CEntry> toRemove = new List<CEntry>();

            foreach (var entry in m_TextEntries)
            {
                if (_faction != CTypes.EFaction.NONE && (entry.FactionMask & (1 << (int) _faction)) == 0)
                {
                    continue; // no dialog for that faction
                }

                toRemove.Add(entry);
            }

            return toRemove;
        }
    }

    public class CDialogsConfig
    {
        private Dictionary<string, CDialogData> m_DialogDatas = new Dictionary<string, CDialogData>();

        public void LoadFromXML(XmlDocument _xmlDocument)
        {
            _xmlDocument.DocumentElement.GetChildElementsSafe("dialog").ForEach(_node =>
            {
                CDialogData data = new CDialogData(_node as XmlElement);
                // On a duplicate id, the indexer below keeps the later dialog if execution gets
                // past the assertion.
                CDralaviaDebug.Assert(!m_DialogDatas.ContainsKey(data.DialogId), "a Dialog with that id is already present: " + data.DialogId);
                m_DialogDatas[data.DialogId] = data;
            });
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public CDialogData GetDialogData(string _dialogId)
        {
            CDialogData data;
            if (m_DialogDatas.TryGetValue(_dialogId, out data))
            {
                return data;
            }

            return null;
        }
    }
}
