/*
 * Keeps one save block per profile slot, each paired with a block handler that restores it from
 * disk and stores it back, and tracks which slot is currently selected. Slots are created and
 * restored when the manager is added. Selecting a slot re-reads it, copies its sound settings into
 * BaseSoundSettings, applies them and fires OnSlotSelected. Writes go only through SaveToDisk,
 * which skips clean blocks and clears Dirty only after a successful Store. Out-of-range ids
 * resolve to a shared empty block with id -1, and that block is never written to disk.
 */
using Game.Save;
using UnityEngine;

namespace Game
{
    public class CSaveDataManager : CDralaviaManagerBase
    {
        /// <summary>
        /// Sound settings the game currently runs with. They are applied at startup before any slot
        /// is chosen, then replaced from the selected slot and compared against it when the sound
        /// menu closes.
        /// </summary>
        public Game.Save.Data.CSoundSettings BaseSoundSettings = new Game.Save.Data.CSoundSettings();

        private static CSaveDataManager s_Instance;
        public static CSaveDataManager Instance { get { return s_Instance; } }

        /// <summary>
        /// Parallel arrays of GS_MAXNUM entries: index i holds the block for slot i and the handler
        /// that persists it.
        /// </summary>
        private CBlockHandler[] m_SaveHandler = new CBlockHandler[Constants.GS_MAXNUM];
        private CSlotBlock[] m_SaveBlocks = new CSlotBlock[Constants.GS_MAXNUM];
        /// <summary>
        /// Sentinel that GetSlot returns for any id outside 0..GS_MAXNUM-1, including -1 when no
        /// slot is selected. The Equals checks below use it to skip saving.
        /// </summary>
        private CSlotBlock m_EmptyBlock = new CSlotBlock(-1);

        public CDralaviaGenericDelegate<System.Action> OnSlotSelected;

        /// <summary>
        /// -1 means no slot is selected, and GetCurrentSlot then yields m_EmptyBlock.
        /// </summary>
        private int m_iCurSelectedSlot = -1;

        protected override void OnAddManager()
        {
            base.OnAddManager();

            s_Instance = this;

            // Applies the default sound settings now, so sound is configured before any slot has
            // been selected.
            BaseSoundSettings.ApplyToCore();

            InitSlots();
        }

        protected override void OnRemoveManager()
        {
            base.OnRemoveManager();

            s_Instance = null;
        }

        private void InitSlots()
        {
            // Init slot data
            for (int i = 0; i < m_SaveBlocks.Length; i++)
            {
                // Handler names are one-based: slot index 0 uses "Profile1" and index 2 uses
                // "Profile3".
                m_SaveHandler[i] = new CBlockHandler("Profile" + (i + 1).ToString());
                m_SaveBlocks[i] = new CSlotBlock(i);
                // Pairs handler i with block i. The rest of this class stores or restores slot i
                // only through handler i.
                m_SaveHandler[i].AddBlock(m_SaveBlocks[i]);

                // Reads each slot right away, so all blocks are loaded before any slot is
                // selected.
                RestorFromDisk(i);
            }
        }

        protected override void OnUpdateManager(float aTimeElapsed)
        {
        }

        public void SaveCurrentSlotIfDirty()
        {
            // With no slot selected the id is -1, which SaveToDisk rejects, so nothing is written.
            SaveToDisk(GetCurrentSlotId());
        }

        private void SaveToDisk(int _slotId)
        {
            if (_slotId < 0 || _slotId >= Constants.GS_MAXNUM)
            {
                return;
            }

            // Clean blocks are not rewritten, so callers must set Dirty before calling in.
            if (!m_SaveBlocks[_slotId].Dirty)
            {
                return;
            }

            // The save icon is shown before Store, whether or not the store then succeeds.
            CUGuiSaveIcon.Show();

            if (m_SaveHandler[_slotId].Store())
            {
                // Dirty stays set when Store fails, so a later call tries the write again.
                m_SaveBlocks[_slotId].Dirty = false;
            }
        }

        private void RestorFromDisk(int _slotId)
        {
            if (_slotId < 0 || _slotId >= Constants.GS_MAXNUM)
            {
                return;
            }

            // Read Save-Data
            m_SaveHandler[_slotId].Restore();

            // The freshly read data matches the disk, so the block is marked clean.
            m_SaveBlocks[_slotId].Dirty = false;
        }

        public void SetNoSlotSelected()
        {
            m_iCurSelectedSlot = -1;
        }

        public void SetCurrentSlotId(int _id)
        {
            if (_id < 0 || _id >= Constants.GS_MAXNUM)
            {
                return;
            }

            // Re-reads the slot before switching and clears Dirty, so edits to this slot that were
            // not yet stored are no longer marked for saving.
            RestorFromDisk(_id);

            m_iCurSelectedSlot = _id;

            {
                // The selected slot's sound settings become BaseSoundSettings and are applied.
                // NotifySoundMenuClosed later compares menu changes against this slot.
                BaseSoundSettings.CopyFrom(GetCurrentSlot().GetSoundSettings());
                BaseSoundSettings.ApplyToCore();
            }

            // Listeners run after the slot and the sound settings have been switched.
            // CTutorialManager is one of them and clears its locks and state on this event.
            if (OnSlotSelected != null && OnSlotSelected.Valid)
            {
                OnSlotSelected.Invoke();
            }
        }

        //
        // Called by Save-Game-Menu if slot selected
        //
        public void SaveMenuInitSaveGame(int _id)
        {
            // For an out-of-range id this is m_EmptyBlock. The flags below are then set on the
            // shared sentinel, and the disk save is skipped.
            CSlotBlock newBlock = GetSlot(_id);
            if (!newBlock.IsSlotUsed)
            {
                // A new slot records the current game language before its first save.
                newBlock.GetOverview().SetLanguage(CLanguageManager.CurLanguage);

                // Always init SaveGame with SaveGame-Menu-Init
                newBlock.IsSlotUsed = true;
                newBlock.Dirty = true;
                // Only real slots are persisted, since the sentinel has no handler.
                if (!newBlock.Equals(m_EmptyBlock))
                {
                    SaveToDisk(_id);
                }
            }
            // SetCurrentSlotId re-reads the slot from disk, so it sees what SaveToDisk just
            // stored.
            SetCurrentSlotId(_id);

            // A slot saved without a language gets the current one, so the switch below always has
            // a value to map.
            if (!Instance.GetCurrentSlot().GetOverview().IsLanguageSet)
            {
                Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
            }

            // Maps the slot's stored language to a Unity SystemLanguage and sets the game language
            // from it. Any value not listed falls back to English.
            switch (Instance.GetCurrentSlot().GetOverview().GetLanguage())
            {
                case CLanguageManager.EAVIABLELANGUAGES.ENG: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.English); break;
                case CLanguageManager.EAVIABLELANGUAGES.GER: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.German); break;
                case CLanguageManager.EAVIABLELANGUAGES.FRE: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.French); break;
                case CLanguageManager.EAVIABLELANGUAGES.ITA: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Italian); break;
                case CLanguageManager.EAVIABLELANGUAGES.SPA: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Spanish); break;
                case CLanguageManager.EAVIABLELANGUAGES.NLD: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Dutch); break;
                case CLanguageManager.EAVIABLELANGUAGES.SWE: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Swedish); break;
                case CLanguageManager.EAVIABLELANGUAGES.DAN: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Danish); break;
                case CLanguageManager.EAVIABLELANGUAGES.FIN: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Finnish); break;
                case CLanguageManager.EAVIABLELANGUAGES.NNO: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.Norwegian); break;
                default: CLanguageManager.Instance.SetGameLanguageBySystemLanguage(SystemLanguage.English); break;
            }
        }

        // Called by Save-Game-Menu if slot deleted
        public void SaveMenuResetSaveGame(int _id)
        {
            // Unlike SaveMenuInitSaveGame, _id must lie in 0..GS_MAXNUM-1 here, because
            // m_SaveHandler is indexed directly below and throws otherwise.
            CSlotBlock newBlock = GetSlot(_id);

            newBlock.Reset();
            m_SaveHandler[_id].Reset();
            // Marking the reset block dirty makes SaveToDisk overwrite the slot's stored data with
            // the reset state.
            newBlock.Dirty = true;
            if (!newBlock.Equals(m_EmptyBlock))
            {
                SaveToDisk(_id);
            }
            // Selecting the reset slot re-reads it and reapplies its sound settings.
            SetCurrentSlotId(_id);
        }

        public int GetCurrentSlotId()
        {
            return m_iCurSelectedSlot;
        }

        public CSlotBlock GetCurrentSlot()
        {
            return GetSlot(m_iCurSelectedSlot);
        }

        /// <summary>
        /// Never returns null: out-of-range ids, including -1, get m_EmptyBlock.
        /// </summary>
        public CSlotBlock GetSlot(int _id)
        {
            if (_id < 0 || _id >= Constants.GS_MAXNUM)
            {
                return m_EmptyBlock;
            }
            return m_SaveBlocks[_id];
        }

        public void NotifySoundMenuClosed()
        {
            {
                // Acts only when the menu left BaseSoundSettings different from the current slot's
                // copy. Equal settings write nothing.
                if (null != GetCurrentSlot().GetSoundSettings() && !BaseSoundSettings.Equals(GetCurrentSlot().GetSoundSettings()))
                {
                    // With no slot selected this edits m_EmptyBlock, and the save that follows is
                    // skipped because the current id is -1.
                    GetCurrentSlot().GetSoundSettings().CopyFrom(BaseSoundSettings);
                    GetCurrentSlot().Dirty = true;

                    SaveCurrentSlotIfDirty();
                }
            }
        }
    }
}
