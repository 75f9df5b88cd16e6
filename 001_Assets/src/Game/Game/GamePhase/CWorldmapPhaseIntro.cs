/*
 * Opening phase, with pause and input off, that starts the intro director on the visual controller
 * alongside a speech sequence. It completes when the controller raises DelegateIntroFinished. The
 * alternative intro speech is chosen when any used save slot holds a won game.
 */
using Game.Data;
using Game.Hud;
using UnityEngine;

namespace Game.Worldmap {
    public class CWorldMapPhaseIntro : CWorldMapPhase {
        public CWorldMapPhaseIntro() : base( EWorldMapPhase.INTRO ) {
            m_bPauseAllowed = false;
            m_bInputAllowed = false;
        }

        protected override void OnInitialize() {
            m_VisCtrl.DelegateIntroFinished += OnIntroFinished;
        }

        protected override void OnBeginPhase() {
            m_VisCtrl.PlayIntroDirector();

            string dialogId = "wm_intro";

            if( CheckIfAnySaveSlotIsWon() ) {
                dialogId = "wm_intro_alternative";
            }

            CSpeechSequenceParams speechParams = new CSpeechSequenceParams() {
                Entries = CStaticDataManager.Instance.GetDialogEntries( dialogId )
            };
            m_HUD.PlaySpeechSequence( speechParams );
        }

        protected override void OnEndPhase() {
        }

        private void OnIntroFinished() {
            // The handler is subscribed once in OnInitialize and never removed, so this check
            // keeps a later event from completing another phase.
            if( m_Logic.Phase == EWorldMapPhase.INTRO )
                CompletePhase();
        }

        private bool CheckIfAnySaveSlotIsWon() {
            for( int i = 0; i < Constants.GS_MAXNUM; ++i ) {
                Save.CSlotBlock slotBlock = CSaveDataManager.Instance.GetSlot( i );
                if( slotBlock.IsSlotUsed && slotBlock.GetPlayerData().IsGameWon ) {
                    return true;
                }
            }
            return false;
        }
    }
}
