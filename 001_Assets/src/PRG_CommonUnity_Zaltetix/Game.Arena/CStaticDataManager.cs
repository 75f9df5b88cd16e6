/*
 * Loads the game's static configuration from XML data files when the manager is added, then serves
 * read-only lookups over it. A global value tree comes from Globals.xml and backs the
 * speech-variant lookup and the typed value getters. Separate config objects hold minis, special
 * attacks, creatures, the world map, creature shouts, passives and dialogs, each loaded from its
 * own file. The constructor registers extra value type names with CGlobalValueSet, so that list,
 * range and weighted-set entries in the globals file parse into typed objects. Faction-dependent
 * lookups read the player's faction from CZaltetixPlayerDataManager at call time.
 */
using Game.Data;
using Dralavia.Utils;
using Dralavia.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class CStaticDataManager : CDralaviaManagerBase
    {
        private Game.Data.CMinisConfig m_minisConfig = new Game.Data.CMinisConfig();
        private Game.Data.CSpecialAttackConfig m_specialAttackConfig = new Game.Data.CSpecialAttackConfig();
        private Game.Data.CCreatureConfig m_creatureConfig = new Game.Data.CCreatureConfig();
        private Game.Data.CWorldMapConfig m_worldMapConfig = new Game.Data.CWorldMapConfig();
        private Game.Data.CCreatureShoutsConfig m_creatureShoutsConfig = new Game.Data.CCreatureShoutsConfig();
        private Game.Data.CPassivesConfig m_passivesConfig = new Game.Data.CPassivesConfig();
        private Game.Data.CDialogsConfig m_dialogsConfig = new Game.Data.CDialogsConfig();
        private CMiniRewardPool m_defaultMiniRewardPool = new CMiniRewardPool();
        private static CStaticDataManager m_instance;
        /// <summary>
        /// Resolves lazily from the master manager, both on first access and again after
        /// OnRemoveManager clears it.
        /// </summary>
        public static CStaticDataManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = CDralaviaMasterManager.Instance.Get<CStaticDataManager>();
                }
                return m_instance;
            }
        }

        public string GetSpeakerVariant(CTypes.EUnitType _speakingUnit)
        {
            CTypes.EFaction faction = CZaltetixPlayerDataManager.Instance.PlayerFaction;

            // Walks speech_variants, then the child named by the lowercased faction, then the
            // value named by the lowercased unit type. For faction NONE the middle key is "none".
            return GetValue("speech_variants").GetChild(faction.ToString().ToLowerInvariant()).GetChildValue<string>(_speakingUnit.ToString().ToLowerInvariant());
        }

        public CCreatureShoutsConfig CreatureShoutsConfig { get { return m_creatureShoutsConfig; } }

        public CMiniRewardPool DefaultMiniPool { get { return m_defaultMiniRewardPool; } }

        public CMiniData GetMiniData(EMiniModifierType _type)
        {
            return m_minisConfig.GetMiniData(_type);
        }

        public CCreatureData GetCreatureConfig(CTypes.EUnitType _unitType, CTypes.EFaction _faction)
        {
            return m_creatureConfig.GetCreatureData(_unitType, _faction);
        }

        public CPassiveData GetPassiveConfig(CTypes.EPassiveType _type)
        {
            return m_passivesConfig.GetPassiveData(_type);
        }

        public CSpecialAttackData GetSpecialAttackData(CTypes.EUnitType _unitType, CTypes.EFaction _faction)
        {
            return m_specialAttackConfig.GetSpecialAttackData(_unitType, _faction);
        }

        public CSpecialAttackData GetSpecialAttackData(ESpecialAttackType _type)
        {
            return m_specialAttackConfig.GetSpecialAttackData(_type);
        }

        public global::Data.Arena.SArenaId GetArenaForFaction(int _locationId, CTypes.EFaction _faction)
        {
            // Looks up the location by id first, then picks that location's arena for the faction.
            return m_worldMapConfig.GetLocationData(_locationId).GetArena(_faction);
        }

        public CLocationSequenceData GetWorldLocationSequence(CTypes.EFaction _faction)
        {
            return m_worldMapConfig.GetLocationSequenceData(_faction);
        }

        public CContinentSequenceData GetWorldContinentSequence(CTypes.EFaction _faction)
        {
            return m_worldMapConfig.GetContinentSequenceData(_faction);
        }

        public List<CDialogData.CEntry> GetDialogEntries(string _dialogId)
        {
            var data = m_dialogsConfig.GetDialogData(_dialogId);
            // An unknown dialog id returns null rather than an empty list. ShowTutorialDialog
            // checks for this.
            if (data == null)
                return null;

            // Falls back to NONE when the player has not picked a faction yet, so entries can
            // still be fetched.
            CTypes.EFaction faction = CTypes.EFaction.NONE;

            if (CZaltetixPlayerDataManager.Instance.IsPlayerFactionSet)
                faction = CZaltetixPlayerDataManager.Instance.PlayerFaction;

            return data.GetEntries(faction);
        }

        private CGlobalValueSet m_GlobalValues = new CGlobalValueSet();

        public CStaticDataManager()
        {
            // Each registration maps a type name to a parser that reads the element's value
            // attribute. It is made through a static call on CGlobalValueSet, and it runs before
            // OnAddManager parses Globals.xml.
            CGlobalValueSet.RegisterValueType("IntSet", typeof(CWeightedIntSet), t => CWeightedIntSet.Parse(t.GetAttribute("value")));
            CGlobalValueSet.RegisterValueType("FloatSet", typeof(CWeightedFloatSet), t => CWeightedFloatSet.Parse(t.GetAttribute("value")));
            CGlobalValueSet.RegisterValueType("StringSet", typeof(CWeightedStringSet), t => CWeightedStringSet.Parse(t.GetAttribute("value")));
            CGlobalValueSet.RegisterValueType("IntRange", typeof(IntRange), t => IntRange.Parse(t.GetAttribute("value")));
            CGlobalValueSet.RegisterValueType("FloatRange", typeof(FloatRange), t => FloatRange.Parse(t.GetAttribute("value")));
            // The three list types use the Parse*List helpers below.
            CGlobalValueSet.RegisterValueType("IntList", typeof(List<int>), t => ParseIntList(t.GetAttribute("value")));
            CGlobalValueSet.RegisterValueType("FloatList", typeof(List<float>), t => ParseFloatList(t.GetAttribute("value")));
            CGlobalValueSet.RegisterValueType("StringList", typeof(List<string>), t => ParseStringList(t.GetAttribute("value")));
        }

        public static List<int> ParseIntList(string _valueString)
        {
            List<int> _list = new List<int>();

            // Comma is the primary separator. When splitting on it yields at most one part, the
            // string is split on semicolons instead. For example, "1;2;3" gives one part on ','
            // and then 1, 2, 3 on ';', while "4,5" gives 4 and 5 directly.
            string[] _values = _valueString.Split(',');
            if (_values.Length <= 1)
            {
                _values = _valueString.Split(';');
            }

            for (int i = 0; i < _values.Length; i++)
            {
                // Each part goes to CNumberParser unchanged, with no trimming done here.
                int _value = CNumberParser.ParseInt(_values[i]);
                _list.Add(_value);
            }

            return _list;
        }
        public static List<float> ParseFloatList(string _valueString)
        {
            List<float> _list = new List<float>();

            // Uses the same separator rule as ParseIntList, so "0.5;1.5" yields 0.5 and 1.5.
            string[] _values = _valueString.Split(',');
            if (_values.Length <= 1)
            {
                _values = _valueString.Split(';');
            }

            for (int i = 0; i < _values.Length; i++)
            {
                float _value = CNumberParser.ParseFloat(_values[i]);
                _list.Add(_value);
            }

            return _list;
        }

        public static List<string> ParseStringList(string _valueString)
        {
            List<string> _list = new List<string>();

            // Uses the same separator rule, and parts are kept untrimmed. "a, b" gives "a" and "
            // b", and an empty string gives a list holding one empty string.
            string[] _values = _valueString.Split(',');
            if (_values.Length <= 1)
            {
                _values = _valueString.Split(';');
            }


            for (int i = 0; i < _values.Length; i++)
            {
                string _value = _values[i];
                _list.Add(_value);
            }

            return _list;
        }

        protected override void OnAddManager()
        {

            // Globals.xml is parsed first, and each of the other files fills one config object.
            // The default mini reward pool is initialised last, after every file has loaded.
            InitData(LoadDataDocument("Assets/Data/Resources/Data/Globals.xml"));
            m_minisConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/Minis.xml"));
            m_specialAttackConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/SpecialAttacks.xml"));
            m_creatureConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/Creatures.xml"));
            m_worldMapConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/WorldMap_Demo.xml"));
            m_creatureShoutsConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/CreatureShouts.xml"));
            m_passivesConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/Passives.xml"));
            m_dialogsConfig.LoadFromXML(LoadDataDocument("Assets/Data/Resources/Data/Dialogs.xml"));
            m_defaultMiniRewardPool.InitializeFromGlobals();
        }

        protected override void OnRemoveManager()
        {
            // Clearing the cached instance makes the Instance getter look the manager up again on
            // next access.
            m_instance = null;
        }

        public T GetValue<T>(string _globalName)
        {
            // Forwards to the global value set parsed from Globals.xml.
            return m_GlobalValues.GetValue<T>(_globalName);
        }

        public float GetFloat(string _globalName)
        {
            return m_GlobalValues.GetFloat(_globalName);
        }

        public int GetInt(string _globalName)
        {
            return m_GlobalValues.GetInt(_globalName);
        }

        public string GetString(string _globalName)
        {
            return m_GlobalValues.GetString(_globalName);
        }

        public bool HasValue(string _globalName)
        {
            // Checks presence by child name, so callers can test for a global before using
            // GetValue or the typed getters.
            return m_GlobalValues.HasChild(_globalName);
        }

        public CGlobalValue GetValue(string _globalName)
        {
            return m_GlobalValues.GetChild(_globalName);
        }

        private XmlDocument LoadDataDocument(string aPath)
        {
            XmlDocument _doc = new XmlDocument();
            // Loads from the path string given; callers pass asset paths under
            // Assets/Data/Resources/Data.
            _doc.Load(aPath);
            if (_doc != null)
            {
                CDralaviaDebug.Log("load xml data '' " + aPath);
                return _doc;
            }

            throw new GameConfigException("error: load xml data '' " + aPath);
        }

        private void InitData(XmlDocument _document)
        {
            XmlElement _globals = _document.DocumentElement;
            // Hands the root element of Globals.xml to the value set, which the getters above then
            // query by name.
            m_GlobalValues.Parse(_globals);
        }
    }
}
