/*
 * Turns XML documents into lookup tables for mini modifiers, passives, special attacks and the
 * world map. Each LoadFromXML walks the child elements of its section, builds one data object per
 * element from its attributes, and stores it under a key read from that element. A later element
 * with the same key therefore replaces an earlier one. The mini, passive and special-attack
 * lookups go through GetValueOrNull, while the world-map getters index their dictionaries directly
 * and throw KeyNotFoundException for a missing key. Special attacks can also be found by unit type
 * and faction, where a stored faction of NONE matches any faction.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using DG.Tweening;
using UnityEngine;
using Dralavia.Xml;
using EnumExtensions;
using CTypes = Game.CTypes;

namespace Game.Data {
    public class CMinisConfig {
        /// <summary>
        /// The capacity of 6 is only an initial size, and the table grows if more entries load.
        /// </summary>
        private Dictionary<EMiniModifierType, CMiniData> m_miniDataDict = new Dictionary<EMiniModifierType, CMiniData>(6);

        public CMiniData	GetMiniData( EMiniModifierType _type ) {
            return m_miniDataDict.GetValueOrNull( _type );
        }

        public void LoadFromXML( XmlDocument _xmlDocument ) {
            _xmlDocument.DocumentElement.ChildNodes.ForEach( ( _node ) => {
                CMiniData data = new CMiniData( _node as XmlElement );
                m_miniDataDict[ data.m_modifierType ] = data;
            } );
        }
    }

    public class CPassiveData {
        public CTypes.EPassiveType                  m_type;
        public int                                   m_value;
        public List<int>                             m_chances       = new List<int>();
        public List<int>                             m_descLocaIds   = new List<int>();

        public CPassiveData( XmlElement _xml ) {
            // Enum.Parse matches the name case-sensitively and throws when the attribute text is
            // not a member of the enum.
            m_type                    = (CTypes.EPassiveType)System.Enum.Parse( typeof( CTypes.EPassiveType ), _xml.GetAttribute( "name" ) );
            m_value                   = _xml.GetInt( "value", true, 0 );
            // Both lists replace the empty lists from the field initializers with whatever
            // ParseIntList yields for the attribute text.
            m_chances                = CStaticDataManager.ParseIntList( _xml.GetString( "chances", false, "" ) );
            m_descLocaIds            = CStaticDataManager.ParseIntList( _xml.GetString( "descLocaIds", false, "" ) );
            
        }
    }

    public class CPassivesConfig {
        private Dictionary<CTypes.EPassiveType, CPassiveData> m_passivesDataDict = new Dictionary<CTypes.EPassiveType, CPassiveData>(6);

        public CPassiveData	GetPassiveData( CTypes.EPassiveType _type ) {
            return m_passivesDataDict.GetValueOrNull( _type );
        }

        public void LoadFromXML( XmlDocument _xmlDocument ) {
            _xmlDocument.DocumentElement.ChildNodes.ForEach( ( _node ) => {
                CPassiveData data = new CPassiveData( _node as XmlElement );
                m_passivesDataDict[ data.m_type ] = data;
            } );
        }
    }

    public class CSpecialAttackConfig {
        private Dictionary<ESpecialAttackType, CSpecialAttackData> m_specialDataDict = new Dictionary<ESpecialAttackType, CSpecialAttackData>(6);

        public CSpecialAttackData	GetSpecialAttackData( CTypes.EUnitType _unitType, CTypes.EFaction _faction ) {
            // A linear scan that returns the first entry whose unit type matches and whose faction
            // is NONE or equal. An exact faction match gets no preference, so when both kinds
            // exist for one unit type, the result follows the dictionary's enumeration order.
            foreach ( var specialAttackData in m_specialDataDict.Values ) {
                if ( specialAttackData.m_unitType == _unitType ) {
                    if ( specialAttackData.m_faction == CTypes.EFaction.NONE || specialAttackData.m_faction == _faction ) {
                        return specialAttackData;
                    }
                }
            }

            return null;
        }

        public CSpecialAttackData	GetSpecialAttackData( ESpecialAttackType _type ) {
            return m_specialDataDict.GetValueOrNull( _type );
        }

        public void LoadFromXML( XmlDocument _xmlDocument ) {
            _xmlDocument.DocumentElement.ChildNodes.ForEach( ( _node ) => {
                CSpecialAttackData data = new CSpecialAttackData( _node as XmlElement );
                m_specialDataDict[ data.m_type ] = data;
            } );
        }
    }

    public class CSpecialAttackData {
        public ESpecialAttackType		                            m_type;
        public ESpecialAttackTargetType                             m_target;
        public Game.Arena.EModificationFlags                        m_modification;
        public List<int>                                            m_damage;
        public int                                                  m_effectHits;
        public int                                                  m_healing;
        public int                                                  m_cooldown;
        public int                                                  m_descLocaId;
        /// <summary>
        /// True only for the two own-unit target types, UNIT_OWN and UNIT_OWN_LOCAL_RANGE.
        /// </summary>
        public bool                                                 AppliedToSelf => m_target == ESpecialAttackTargetType.UNIT_OWN || m_target == ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE;

        /// <summary>
        /// The index is 0 by default, and an index at or past the end of m_damage is reported
        /// through ThrowException before the list is read.
        /// </summary>
        public int GetDamage( int _damageIdx = 0 ) {
            if ( _damageIdx >= m_damage.Count ) {
                "damage idx not found".ThrowException();
            }

            return m_damage[ _damageIdx ];
        }
        
        /// <summary>
        /// Both range defaults are overwritten by the constructor, which passes 1 as the GetInt
        /// default for each.
        /// </summary>
        public int                                                  m_minRange = 1;

        public int                                                  m_maxRange = 1;

        /// <summary>
        /// NONE is the wildcard that the unit-type lookup accepts for any faction. It stays NONE
        /// unless a faction attribute is present, and m_unitType likewise stays NONE without a
        /// unittype attribute.
        /// </summary>
        public CTypes.EFaction                                      m_faction = CTypes.EFaction.NONE;

        public CTypes.EUnitType                                     m_unitType = CTypes.EUnitType.NONE;

        public CSpecialAttackData( XmlElement _xml ) {
            m_type                  = (ESpecialAttackType)System.Enum.Parse( typeof( ESpecialAttackType ), _xml.GetAttribute( "name" ) );
            m_target                = (ESpecialAttackTargetType)System.Enum.Parse( typeof( ESpecialAttackTargetType ), _xml.GetAttribute( "target" ) );

            // Without the attribute, m_modification keeps the enum's default value.
            if ( _xml.HasAttribute( "modification" ) ) {
                m_modification          = (Game.Arena.EModificationFlags)System.Enum.Parse( typeof( Game.Arena.EModificationFlags ), _xml.GetAttribute( "modification" ) );
            }

            // m_damage is assigned only for a non-empty damage attribute and otherwise stays null.
            string damageString     = _xml.GetString( "damage", true, "" );
            if ( damageString.NotNullOrEmpty() ) {
                m_damage                = CStaticDataManager.ParseIntList( damageString );
            }

            m_effectHits            = _xml.GetInt( "effecthits", true, 0 );
            m_healing               = _xml.GetInt( "healing", true, 0 );
            m_cooldown              = _xml.GetInt( "cooldown", true, 0 ) ;
            m_minRange              = _xml.GetInt( "minRange", true, 1 );
            m_maxRange              = _xml.GetInt( "maxRange", true, 1 );
            m_descLocaId            = _xml.GetInt( "descLocaId", false, 0 );

            // Flags data whose maximum is below its minimum, for example minRange 3 with maxRange
            // 2.
            CDralaviaDebug.Assert(m_maxRange >= m_minRange, "max range is smaller than min range");

            if ( _xml.HasAttribute( "faction" ) ) {
                m_faction               = (CTypes.EFaction)System.Enum.Parse( typeof( CTypes.EFaction ), _xml.GetAttribute( "faction" ) );
            }
            
            if ( _xml.HasAttribute( "unittype" ) ) {
                m_unitType              = (CTypes.EUnitType)System.Enum.Parse( typeof( CTypes.EUnitType ), _xml.GetAttribute( "unittype" ) );
            }
        }
    }

    public class CContinentSequenceData {

        /// <summary>
        /// Sequence is already a new list when Add runs, because field initializers run before the
        /// constructor body even though they are declared below it.
        /// </summary>
        public CContinentSequenceData( XmlElement _xml )
        {
            _xml.ParseEnum( "faction", out Faction );

            _xml.ParseString("continents", out string continents);
            var list = CStaticDataManager.ParseStringList( continents );

            for ( int i = 0; i < list.Count; i++ )
            {
                // Each entry is trimmed before conversion, so spaces around entries do not block
                // the enum lookup. The sequence keeps the file's order and any duplicates.
                CTypes.EFaction continent = list[i].Trim().ToEnum<CTypes.EFaction>();
                Sequence.Add( continent );
            }
        }

        public CTypes.EFaction Faction = CTypes.EFaction.NONE;
        public List<CTypes.EFaction> Sequence = new List<CTypes.EFaction>();

        /// <summary>
        /// Returns the continent's position in the sequence, or -1 when it is not listed.
        /// </summary>
        public int IndexOfContinent(CTypes.EFaction _continent )
        {
            return Sequence.IndexOf( _continent );
        }
    }
    
    public class CLocationSequenceData {

        public CLocationSequenceData( XmlElement _xml )
        {
            _xml.ParseEnum( "faction", out Faction );

            _xml.ParseString("locations", out string locations);

            Sequence = CStaticDataManager.ParseIntList( locations );
        }

        public CTypes.EFaction Faction = CTypes.EFaction.NONE;
        public List<int> Sequence;

        /// <summary>
        /// Returns -1 when the id is absent, and the first position when it appears more than once.
        /// </summary>
        public int IndexOfLocation( int _locationId )
        {
            return Sequence.IndexOf( _locationId );
        }
}

public class CWorldLocationData {

        public CWorldLocationData( XmlElement _xml )
        {
            _xml.ParseInt( "id", out Id );
            
            // Each child element maps one faction to an arena id built from its packageId,
            // arenaIdx and theme, and a repeated faction overwrites the earlier arena.
            _xml.ChildNodes.ForEach((_node) =>
            {
                _node.ParseEnum( "faction", out CTypes.EFaction faction);
                _node.ParseString("packageId", out string packageId);
                _node.ParseInt("arenaIdx", out int arenaIdx);
                _node.ParseEnum("theme", out CTypes.EFaction theme);
                
                var arena = new global::Data.Arena.SArenaId(packageId, arenaIdx, theme);
                
                m_ArenaByFaction[faction] = arena;
            });
        }

        public int                                                  Id;

        private Dictionary<CTypes.EFaction, global::Data.Arena.SArenaId>    m_ArenaByFaction = new Dictionary<CTypes.EFaction, global::Data.Arena.SArenaId>();

        /// <summary>
        /// Throws KeyNotFoundException when no child element named this faction.
        /// </summary>
        public global::Data.Arena.SArenaId GetArena(CTypes.EFaction _faction)
        {
            return m_ArenaByFaction[_faction];
        }
}

    public class CWorldMapConfig
{
        private Dictionary<CTypes.EFaction, CContinentSequenceData>     m_ContinentSequenceByFaction = new Dictionary<CTypes.EFaction, CContinentSequenceData>();
        private Dictionary<CTypes.EFaction, CLocationSequenceData>      m_LocationSequenceByFaction = new Dictionary<CTypes.EFaction, CLocationSequenceData>();

        public CContinentSequenceData GetContinentSequenceData( CTypes.EFaction _faction ) {
            return m_ContinentSequenceByFaction[ _faction ];
        }

        public CLocationSequenceData GetLocationSequenceData( CTypes.EFaction _faction ) {
            return m_LocationSequenceByFaction[ _faction ];
        }

        private Dictionary<int, CWorldLocationData>     m_LocationsById = new Dictionary<int, CWorldLocationData>();
        
        public CWorldLocationData GetLocationData( int _id ) {
            return m_LocationsById[ _id ];
        }

        /// <summary>
        /// Only the first element found for each section name is read. The three sections fill
        /// separate dictionaries and do not depend on one another.
        /// </summary>
        public void LoadFromXML( XmlDocument _xmlDocument ) {
            var root = _xmlDocument.DocumentElement;

            root.GetChildElementsSafe( "continent_sequences" )[ 0 ].ChildNodes.ForEach( ( _node ) => {
                CContinentSequenceData data = new CContinentSequenceData( _node as XmlElement );
                m_ContinentSequenceByFaction[ data.Faction ] = data;
            } );

            root.GetChildElementsSafe( "location_sequences" )[ 0 ].ChildNodes.ForEach( ( _node ) => {
                CLocationSequenceData data = new CLocationSequenceData( _node as XmlElement );
                m_LocationSequenceByFaction[ data.Faction ] = data;
            } );

            root.GetChildElementsSafe( "locations" )[ 0 ].ChildNodes.ForEach( ( _node ) => {
                CWorldLocationData data = new CWorldLocationData( _node as XmlElement );
                // Locations are keyed by their id attribute, and a duplicate id replaces the
                // earlier location.
                m_LocationsById[ data.Id ] = data;
            } );
        }
    }
}
