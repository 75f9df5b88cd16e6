/*
 * Presents the next location on the current continent, allowing pause but not input. It sets the
 * current location to locked and plays its pre dialog, then fills the track from the last
 * completed location to the current one. After the unlock effect it selects the location,
 * refreshes visuals and plays the post dialog. Only that dialog's completion callback completes
 * the phase.
 */
using DG.Tweening;
using Game.Data;
using Game.Hud;
using Game.Input;
using Game.Save;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Worldmap {
    public class CWorldMapPhasePresentNextLocation : CWorldMapPhase {
        public CWorldMapPhasePresentNextLocation() : base( EWorldMapPhase.PRESENT_NEXT_LOCATION ) {
            m_bPauseAllowed = true;
            m_bInputAllowed = false;
        }

        protected override void OnInitialize() {
        }

        protected override void OnBeginPhase() {

            // Unlike the continent variant, the location is not selected until after the unlock
            // effect.
            m_VisCtrl.CurrentLocation.State = CVisWorldLocation.EState.LOCKED;
            int sequenceNr = m_VisCtrl.CurrentLocation.SequenceIdx;
            string dialogId = "wm_unlock_" + sequenceNr + "_pre";

            CDialogSequenceParams dialogParams = new CDialogSequenceParams() {
                Entries = CStaticDataManager.Instance.GetDialogEntries( dialogId ),
                OnCompleted = OnPreDialogSequenceCompleted,
            };
            m_HUD.PlayDialogSequence( dialogParams );
        }

        private void OnPreDialogSequenceCompleted() {
            Sound.CSoundManager.PlaySfx( "sfx_me_worldmap_stage_unlock_lineloop" );
            // The track routine gets both ends, and the unlock effect starts only from its
            // callback; like every coroutine here, it runs on the visual controller.
            m_VisCtrl.StartCoroutine( m_VisCtrl.FillTrackRoutine( m_VisCtrl.LastCompletedLocation, m_VisCtrl.CurrentLocation, OnFillTrackCompleted ) );
        }

        private void OnFillTrackCompleted() {
            m_VisCtrl.StartCoroutine( PlayUnlockEffectRoutine() );
        }

        private System.Collections.IEnumerator PlayUnlockEffectRoutine() {
            Sound.CSoundManager.PlaySfx( "sfx_me_worldmap_stage_unlock" );

            m_VisCtrl.CurrentLocation.PlayUnlockEffect();
            yield return new WaitForSeconds( 0.27f );

            m_VisCtrl.SelectLocationInternal( m_VisCtrl.CurrentLocation );
            m_VisCtrl.UpdateLocationsVisualStates();

            int sequenceNr = m_VisCtrl.CurrentLocation.SequenceIdx;
            string dialogId = "wm_unlock_" + sequenceNr + "_post";
            List<CDialogData.CEntry> DialogEntries = CStaticDataManager.Instance.GetDialogEntries( dialogId );
            // The 1.5 s pause happens only when post dialog entries exist. The dialog sequence is
            // started either way, and the phase completes through its OnCompleted callback.
            if( DialogEntries != null ) yield return new WaitForSeconds( 1.5f );

            CDialogSequenceParams dialogParams = new CDialogSequenceParams() {
                Entries = DialogEntries,
                OnCompleted = OnPostDialogSequenceCompleted,
            };
            m_HUD.PlayDialogSequence( dialogParams );
        }

        private void OnPostDialogSequenceCompleted() {
            CompletePhase();
        }

        protected override void OnEndPhase() {
        }
    }
}
