/*
 * Per-slot player progress: faction, game-won and mini pool flags, star counts per world map
 * location, and the mini inventory, creature inventory and deck. OnReset rebuilds the location
 * array and resets the three owned inventories in place. Creature levels are read and written
 * through the creature inventory.
 */
using UnityEngine;


namespace Game.Save.Data { 
    [AttributeSave(ESaveOption.OPTIONAL | ESaveOption.IGNOREHASH)]
    public class CSlotZaltetixPlayerData : CBlockData {

		// ==================================
		// ==================================
		[SerializeField]
		bool m_defaultMiniPoolUnlocked = false;
		[SerializeField]
		bool m_bGameWon = false;

		[SerializeField]
		private CTypes.EFaction m_PlayerFaction = CTypes.EFaction.NONE;

		[SerializeField]
		private CWorldLocationProgressData[] m_WorldLocations = new CWorldLocationProgressData[Constants.NUM_WORLDMAP_LOCATIONS];
		[SerializeField]
		private CPlayerMiniInventory m_MiniInventory = new CPlayerMiniInventory();
		[SerializeField]
		private CPlayerCreatureInventory m_CreatureInventory = new CPlayerCreatureInventory();
		[SerializeField]
		private CPlayerCreatureDeck m_CreatureDeck = new CPlayerCreatureDeck();

		// ==================================
		// ==================================
		public CSlotZaltetixPlayerData() : base( "SlotZaltetixPlayerData", "1.1") {
			Reset();
		}

		public override void OnReset() {
			m_PlayerFaction = CTypes.EFaction.NONE;

			// A deserialized array can differ in length from the constant, so it is replaced when
			// sizes differ. Each slot then gets a fresh entry whose Id equals its index, so index
			// 3 gets Id 3.
			if( m_WorldLocations.Length != Constants.NUM_WORLDMAP_LOCATIONS ) {
				m_WorldLocations = new CWorldLocationProgressData[Constants.NUM_WORLDMAP_LOCATIONS];
			}
			for( int i = 0; i < Constants.NUM_WORLDMAP_LOCATIONS; ++i ) {
				CWorldLocationProgressData curr = new CWorldLocationProgressData();
				curr.Id = i;
				m_WorldLocations[i] = curr;
			}

			// Reset Equipment
			m_MiniInventory.Reset();
			m_CreatureInventory.Reset();
			m_CreatureDeck.Reset();

			m_defaultMiniPoolUnlocked = false;
			m_bGameWon = false;
        }

		// ==================================
		// ==================================
		public CTypes.EFaction PlayerFaction {
			get { return m_PlayerFaction; }
			set { m_PlayerFaction = value; }
		}
		// ==================================
		public bool IsGameWon
		{
			get { return m_bGameWon;  }
			set { m_bGameWon = value;  }
		}

        public bool IsDefaultMiniPoolUnlocked
        {
            get { return m_defaultMiniPoolUnlocked; }
            set { m_defaultMiniPoolUnlocked = value; }
        }

        public CPlayerMiniInventory MiniData { get { return m_MiniInventory; } }

        // ==================================
        // ==================================
        public CWorldLocationProgressData GetLocationProgress( int _locationId ) {
            // No bounds check here: _locationId must be in 0 to NUM_WORLDMAP_LOCATIONS - 1, or the
            // array access throws.
            return m_WorldLocations[_locationId];
        }

		/// <summary>
		/// Stars only rise. With 2 stored, passing 3 stores 3 and returns true, while 1 or 2
		/// changes nothing and returns false. Ids that IsOutsideBounds rejects also return false.
		/// </summary>
		public bool SetLocationProgress( int _locationId, int _stars ) {
			if( m_WorldLocations.IsOutsideBounds( _locationId ) ) {
				return false;
			}
			var loc = m_WorldLocations[_locationId];
			if( _stars > loc.Stars ) {
				loc.Stars = _stars;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creature levels live in the creature inventory; this method and GetCreatureLevel only
		/// forward to it.
		/// </summary>
		public void SetCreatureLevel( CTypes.EUnitType _type, int _level ) {
			m_CreatureInventory.SetCreatureLevel( _type, _level );
		}
		public int GetCreatureLevel( CTypes.EUnitType _type ) {
			return m_CreatureInventory.GetCreatureLevel( _type );
		}

		public CPlayerCreatureDeck Deck { get { return m_CreatureDeck; } }
	}
}
