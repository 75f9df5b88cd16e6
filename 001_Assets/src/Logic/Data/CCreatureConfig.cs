/*
 * Loads creature stat records from XML and looks them up by unit type and faction. Each child node
 * of the root becomes one CCreatureData, appended in document order. That order decides which
 * record GetCreatureData returns when several share a unit type.
 */
using System.Collections.Generic;
using Dralavia.Xml;
using UnityEngine;

namespace Game.Data
{
    public class CCreatureData
    {
        public int m_health;
        public int m_damage;
        public int m_minAttackRange;
        public int m_attackRange;
        public int m_armor;

        public int m_moveRange;
        public float m_moveSpeed;

        public CTypes.EFaction m_faction = CTypes.EFaction.NONE;
        public CTypes.EUnitType m_unitType = CTypes.EUnitType.NONE;
        public CTypes.EPassiveType m_passiveType = CTypes.EPassiveType.NONE;

        public int m_nameLocaId = 0;

        public string GetCreatureName()
        {
            return m_nameLocaId.Localize();
        }

        /// <summary>
        /// Numeric stats missing from the element fall back to CStaticDataManager defaults under
        /// the keys shown, so that manager must be loaded first. Faction, unit type and passive
        /// stay NONE when their attribute is absent. When one is present, Enum.Parse throws on a
        /// name that is not a member.
        /// </summary>
        public CCreatureData(XmlElement _xml)
        {
            CStaticDataManager staticConfig = CStaticDataManager.Instance;
            m_health = _xml.GetInt("health", true, staticConfig.GetInt("HealthDefault"));
            m_damage = _xml.GetInt("damage", true, staticConfig.GetInt("DamageDefault"));
            m_armor = _xml.GetInt("armor", true, staticConfig.GetInt("ArmorDefault"));

            m_moveRange = _xml.GetInt("moverange", true, staticConfig.GetInt("MoveRangeDefault"));

            m_minAttackRange = _xml.GetInt("min-attackrange", true, staticConfig.GetInt("MinAttackRangeDefault"));
            m_attackRange = _xml.GetInt("attackrange", true, staticConfig.GetInt("AttackRangeDefault"));

            m_moveSpeed = _xml.GetFloat("moveSpeed", true, staticConfig.GetFloat("MoveSpeedDefault"));
            m_nameLocaId = _xml.GetInt("nameLocaId", false, 0);

            if (_xml.HasAttribute("faction"))
            {
                m_faction =
                    (CTypes.EFaction) System.Enum.Parse(typeof(CTypes.EFaction), _xml.GetAttribute("faction"));
            }

            if (_xml.HasAttribute("unittype"))
            {
                m_unitType =
                    (CTypes.EUnitType) System.Enum.Parse(typeof(CTypes.EUnitType), _xml.GetAttribute("unittype"));
            }

            if (_xml.HasAttribute("passive"))
            {
                m_passiveType =
                    (CTypes.EPassiveType) System.Enum.Parse(typeof(CTypes.EPassiveType), _xml.GetAttribute("passive"));
            }
        }

        /// <summary>
        /// Leaves every stat at zero and every enum at NONE.
        /// </summary>
        public CCreatureData()
        {
        }
    }

    public class CCreatureConfig
    {
        /// <summary>
        /// Sets the initial capacity only; the list grows with the XML.
        /// </summary>
        private List<CCreatureData> m_creatureDescs = new List<CCreatureData>(20);

        /// <summary>
        /// Returns the first record in load order whose unit type matches and whose faction is NONE
        /// or equals the request. So a NONE record listed before a faction-specific one for the
        /// same unit type hides it. Returns null when nothing matches.
        /// </summary>
        public CCreatureData GetCreatureData(CTypes.EUnitType _unitType, CTypes.EFaction _faction)
        {
            foreach (var creatureData in m_creatureDescs)
            {
                if (creatureData.m_unitType == _unitType)
                {
                    if (creatureData.m_faction == CTypes.EFaction.NONE || creatureData.m_faction == _faction)
                    {
                        return creatureData;
                    }
                }
            }

            return null;
        }
        
        public void LoadFromXML(XmlDocument _xmlDocument)
        {
            _xmlDocument.DocumentElement.ChildNodes.ForEach(_node =>
            {
                var elem = _node as XmlElement;
                CCreatureData creatureData = new CCreatureData(elem);
                m_creatureDescs.Add(creatureData);
            });
        }
    }
}
