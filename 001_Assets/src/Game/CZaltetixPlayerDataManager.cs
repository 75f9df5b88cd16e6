/*
 * Wraps the current save slot's player data: faction, unit deck, creature levels, mini counts,
 * location stars and the game-won flag. Setters that change saved values mark the slot dirty so it
 * is written out. Active cheats take priority when the faction and deck slots are read. Selecting
 * another save slot swaps the wrapped data object, and because OnAddManager binds to the current
 * slot immediately, CSaveDataManager must already have one.
 */
using System.Collections.Generic;
using Game.Data;
using Game.Save.Data;
using Game.Sound;
using UnityEngine;

namespace Game
{
	///<summary>
	/// A simple manager for access to the player data stored in the save file. 
	///</summary>
	public class CZaltetixPlayerDataManager : CDralaviaManagerBase
    {
		/// Member Data
		/// -----------
		private static CZaltetixPlayerDataManager s_Instance;
		public static CZaltetixPlayerDataManager Instance { get { return s_Instance; } }



        /// Methods
        /// -------
        private CSlotZaltetixPlayerData m_playerData;



        protected override void OnAddManager()
		{
            CZaltetixPlayerDataManager.s_Instance = this;

            m_playerData = CSaveDataManager.Instance.GetCurrentSlot().GetPlayerData();

            CSaveDataManager.Instance.OnSlotSelected += OnSaveDataSlotSelected;
        }

		protected override void OnRemoveManager()
		{
			base.OnRemoveManager();

			CZaltetixPlayerDataManager.s_Instance = null;
		}

        /// <summary>
        /// With the faction cheat on, only a cheat value other than NONE and MAX counts as set;
        /// otherwise the saved faction must not be NONE.
        /// </summary>
        public bool IsPlayerFactionSet { get {
                if (CHEATS.OVERRIDE_PLAYER_FACTION.IsActive()) {
                    var overrideFaction = CheatManager.Instance.m_activeCheats.m_overridePlayerFaction;
                    return overrideFaction != CTypes.EFaction.NONE && overrideFaction != CTypes.EFaction.MAX;
                }

                return m_playerData.PlayerFaction != CTypes.EFaction.NONE;
            } }

        /// <summary>
        /// The getter returns NONE only if the cheat holds it; an unset saved faction reads as
        /// STONE, so use IsPlayerFactionSet to find out whether a faction was chosen.
        /// </summary>
        public CTypes.EFaction PlayerFaction { 
            get {
                // cheats have priority
                if (CHEATS.OVERRIDE_PLAYER_FACTION.IsActive()) {
                    return CheatManager.Instance.m_activeCheats.m_overridePlayerFaction;
                }

                if (m_playerData.PlayerFaction == CTypes.EFaction.NONE) {
                    "No player faction setup yet, falling back to stone".LogWarning();
                    return CTypes.EFaction.STONE;
                } 

                return m_playerData.PlayerFaction;
            } 
            
            set {
                m_playerData.PlayerFaction = value;
                SetSaveSlotDirty();
            }
        }

        public CTypes.EUnitType GetSlot(int _slotIdx)
        {
            // A cheat slot is used only if the index lies inside the cheat list and its unit is
            // not NONE; otherwise the saved deck answers.
            if (CHEATS.OVERRIDE_PLAYER_UNITS.IsActive()) {
                var allSlots = CheatManager.Instance.m_activeCheats.m_playerUnits;
                if (allSlots.IsInsideBounds(_slotIdx)) {
                    if (allSlots[_slotIdx].m_unitType != CTypes.EUnitType.NONE) {
                        return allSlots[_slotIdx].m_unitType;
                    }
                }
            }


            return m_playerData.Deck.GetSlot(_slotIdx);
        }

        public List<CTypes.EUnitType> GetCurrentDeck()
        {
            // Empty (NONE) slots are skipped, so the list can be shorter than numSlots and later
            // units move up. Example: slots [A, NONE, B] give [A, B].
            int numSlots = CHEATS.OVERRIDE_PLAYER_UNITS.IsActive() ? Constants.MAX_CHEAT_DECK_SIZE : Constants.MAX_DECK_SIZE;
            List<CTypes.EUnitType> deck = new List<CTypes.EUnitType>(numSlots);
            for(int i = 0; i < numSlots; ++i) {
                var unit = GetSlot(i);
                if (unit != CTypes.EUnitType.NONE) {
                    deck.Add(unit);
                }
            }
            return deck;
        }

        /// <summary>
        /// Writes straight to the saved deck, without the cheat override that GetSlot applies.
        /// </summary>
        public void SetSlot(int _slotIdx, CTypes.EUnitType _type)
        {
            m_playerData.Deck.SetSlot(_slotIdx, _type);
        }

        public bool IsCreatureSet(CTypes.EUnitType _type)
        {
            return m_playerData.Deck.IsCreatureSet(_type);
        }

        public void SetCreatureLevel(CTypes.EUnitType _type, CTypes.EUnitLevel _level)
        {
            m_playerData.SetCreatureLevel(_type, (int)_level);
            SetSaveSlotDirty();
        }

        public int GetCreatureLevel(CTypes.EUnitType _type)
        {
            return m_playerData.GetCreatureLevel(_type);
        }

        public void SetMinis(EMiniModifierType _type, int _value)
        {
            // Clamped to the range 0 to MINI_CAP_PER_TYPE: a value above the cap is stored as the
            // cap, and a negative value is stored as 0.
            _value = Mathf.Min(_value, Constants.MINI_CAP_PER_TYPE);
            m_playerData.MiniData.SetMinis(_type, Mathf.Max(0, _value));
            SetSaveSlotDirty();
        }

        public void AdjustMinis(EMiniModifierType _type, int _valueOffset)
        {
            int curValue = GetMiniCount(_type);
            // Example: 2 minis with an offset of -5 gives -3, which SetMinis stores as 0.
            SetMinis(_type, curValue + _valueOffset);
        }

        public int GetMiniCount(EMiniModifierType _type)
        {
            return m_playerData.MiniData.GetValueForMiniType(_type);
        }

        public int GetTotalMiniCount()
        {
            return m_playerData.MiniData.GetTotalMiniCount();
        }

        public bool IsDefaultMiniPoolUnlocked {get {
                return m_playerData.IsDefaultMiniPoolUnlocked;
            } set {
                // An unchanged value returns before the slot is marked dirty.
                if (m_playerData.IsDefaultMiniPoolUnlocked == value) {
                    return;
                }
                m_playerData.IsDefaultMiniPoolUnlocked = value;
                SetSaveSlotDirty();
            }
        }

        public int GetLocationStars(int _locationId)
        {
            var progress = m_playerData.GetLocationProgress(_locationId);
            return progress.Stars;
        }

        public void SetLocationProgress(int _locationId, int _stars)
        {
            // The save data reports whether the progress changed, and the slot is marked dirty
            // only then.
            if (m_playerData.SetLocationProgress(_locationId, _stars)) {
                SetSaveSlotDirty();
            }
        }

        public void MarkGameWon() {
            m_playerData.IsGameWon = true;
            SetSaveSlotDirty();
        }

        private void OnSaveDataSlotSelected()
        {
            // Only the reference is replaced; no event is raised here.
            m_playerData = CSaveDataManager.Instance.GetCurrentSlot().GetPlayerData();
        }

        private void SetSaveSlotDirty()
        {
            CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;
        }

    }
}
