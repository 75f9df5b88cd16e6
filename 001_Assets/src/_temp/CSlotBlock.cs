/*
 * Save block for a single slot that registers player data, overview, sound settings, quest data
 * and adventure level data as child data blocks, plus a serialized flag marking the slot as used.
 */
using UnityEngine;


using Game.Save.Data;
using Game.Menu;

namespace Game.Save
{
	[AttributeSave(ESaveOption.IGNOREHASH)]
	public class CSlotBlock : CBlock {

		// ==================================
		// ==================================
		[SerializeField]
		private bool SlotUsed = false;

		// ==================================
		// ==================================
		private CSlotZaltetixPlayerData m_PlayerData = new CSlotZaltetixPlayerData();
		private CSlotOverview m_SlotOverview = new CSlotOverview();
		private CSoundSettings m_SoundSettings = new CSoundSettings();
		private CQuestsBlockData m_QuestsData = new CQuestsBlockData();
		private CAdvLevelBlockData m_AdvLevelData = new CAdvLevelBlockData();

		// ==================================
		// ==================================
		public CSlotBlock( int i ) : base( "Slot" + i, "1.1" ) {
			AddDataBlock( m_PlayerData );
			AddDataBlock( m_SlotOverview );
			AddDataBlock( m_SoundSettings );
			AddDataBlock( m_QuestsData );
			AddDataBlock( m_AdvLevelData );
			Reset();
		}

		/// <summary>
		/// Clears only the used flag; this override does not touch the child data objects.
		/// </summary>
		public override void OnReset() {
			this.SlotUsed = false;
		}

		// ==================================
		// ==================================
		public bool IsSlotUsed {
			get { return SlotUsed; }
			set { SlotUsed = value; }
		}

		public CSlotZaltetixPlayerData GetPlayerData() { return m_PlayerData; }
		public CSlotOverview GetOverview() { return m_SlotOverview; }
		public CSoundSettings GetSoundSettings() { return m_SoundSettings; }
		public CQuestsBlockData GetQuestsData() { return m_QuestsData; }
		public CAdvLevelBlockData GetAdvLevelData() { return m_AdvLevelData; }
	}
}
