/*
 * Shows a list of dialog entries one after another through a quest dialog component. Each entry's
 * speech starts as its box opens, and the sequence advances when the player confirms. OnCompleted
 * runs once after the last entry, or at once for a null or empty list.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Sound;

namespace Game.Hud
{

    public class CDialogSequenceParams
    {
        public Action OnCompleted;
        public List<global::Game.Data.CDialogData.CEntry> Entries = new List<CDialogData.CEntry>();
    }

    public class CHudDialogSequenceHandler
    {
        private CIngameQuestDialogComponent m_DialogComponent;
        private CDialogSequenceParams m_Params;
        private int m_CurSeqIdx = -1;

        public CHudDialogSequenceHandler(CIngameQuestDialogComponent _component)
        {
            m_DialogComponent = _component;
        }

        public void PlayDialogSequence(CDialogSequenceParams _params)
        {
            m_Params = _params;
            m_CurSeqIdx = -1;

            if (m_Params.Entries != null && m_CurSeqIdx < m_Params.Entries.Count - 1)
            {
                ShowNextDialog();
            }
            else
            {
                InvokeCompletedCallback();
            }
        }

        private void ShowNextDialog()
        {
            m_CurSeqIdx++;

            var entry = m_Params.Entries[m_CurSeqIdx];
            CSoundManager.PlaySpeach(entry.LocaId, entry.Speaker);
            
            CQuestDialogParams param = new CQuestDialogParams();
            param.DescTextId = entry.LocaId;
            // Reads m_CurSeqIdx and m_Params at confirm time, so if a new sequence started
            // meanwhile, this acts on that one. With three entries, confirming index 2 fails 2 < 2
            // and completes.
            param.OnConfirmed = () =>
            {
                if (m_CurSeqIdx < m_Params.Entries.Count - 1)
                {
                    ShowNextDialog();
                }
                else
                {
                    InvokeCompletedCallback();
                }
            };
            
            m_DialogComponent.Show(param);
        }        
        
        private void InvokeCompletedCallback()
        {
            if (m_Params.OnCompleted != null)
            {
                var copy = m_Params.OnCompleted;
                // Cleared before invoking so the callback runs only once. This also means a
                // callback that starts a new sequence does not lose that sequence's OnCompleted.
                m_Params.OnCompleted = null;
                copy.Invoke();
            }
        }
    }
}
