/*
 * Plays dialog entries as a chain of speech clips with subtitles, moving on when the subtitle
 * component reports completion. OnCompleted runs once after the last entry, or at once for an
 * empty list. Each subtitle's duration follows its clip length plus padding.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Sound;
using UnityEngine;

namespace Game.Hud
{

    public class CSpeechSequenceParams
    {
        public Action OnCompleted;
        public List<CDialogData.CEntry> Entries = new List<CDialogData.CEntry>();
    }

    public class CHudSpeechSequenceHandler
    {
        /// <summary>
        /// Seconds added after each clip, so a 2.3 s clip shows its subtitle for 2.8 s.
        /// </summary>
        public readonly float PADDING_BETWEEN_SPEECHES = 0.5f;
        
        private CSpeechSequenceParams m_Params;
        private int m_CurSeqIdx = -1;
        private CIngameSubtitleComponent m_SubtitleComponent;
        
        public CHudSpeechSequenceHandler(CIngameSubtitleComponent _component)
        {
            m_SubtitleComponent = _component;
        }

        public void PlaySpeechSequence(CSpeechSequenceParams _params)
        {
            m_Params = _params;
            m_CurSeqIdx = -1;

            if (m_CurSeqIdx < m_Params.Entries.Count - 1)
            {
                PlayNextSpeech();
            }
            else
            {
                InvokeCompletedCallback();
            }
        }

        private void PlayNextSpeech()
        {
            m_CurSeqIdx++;

            var entry = m_Params.Entries[m_CurSeqIdx];
            var audio = CSoundManager.PlaySpeach(entry.LocaId, entry.Speaker);
            
            CHudSubtitleParams param = new CHudSubtitleParams();
            param.LocaId = entry.LocaId;
            
            // Without audio, fDuration keeps whatever CHudSubtitleParams sets by default.
            if (audio != null)
            {
                param.fDuration = audio.AudioSource.clip.length + PADDING_BETWEEN_SPEECHES;
            }
            
            // Reads the fields at completion time, so a sequence started meanwhile is the one
            // advanced.
            param.OnComplete = () =>
            {
                if (m_CurSeqIdx < m_Params.Entries.Count - 1)
                {
                    PlayNextSpeech();
                }
                else
                {
                    InvokeCompletedCallback();
                }
            };
            
            m_SubtitleComponent.DisplaySubtitle(param);
        }        
        
        private void InvokeCompletedCallback()
        {
            if (m_Params.OnCompleted != null)
            {
                var copy = m_Params.OnCompleted;
                // Cleared before invoking so it fires once. A new sequence started from the
                // callback therefore keeps its own OnCompleted.
                m_Params.OnCompleted = null;
                copy.Invoke();
            }
        }
    }
}
