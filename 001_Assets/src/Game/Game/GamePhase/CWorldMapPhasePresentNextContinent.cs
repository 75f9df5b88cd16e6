/*
 * Presents a newly unlocked continent, allowing pause but not input. It marks the current location
 * as locked and selects it, then plays the pre dialog and the controller's continent change
 * routine. Next come the post dialog and the unlock effect, after which it refreshes location
 * visuals and completes, so the logic begins the next queued phase. Each step starts from the
 * completion callback of the one before.
 */
using Game.Data;
using Game.Hud;
using Game.Input;
using Game.Menu;
using Game.Save;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Worldmap {
    public class CWorldMapPhasePresentNextContinent : CWorldMapPhase {
        public CWorldMapPhasePresentNextContinent() : base( EWorldMapPhase.PRESENT_NEXT_CONTINENT ) {
            m_bPauseAllowed = true;
            m_bInputAllowed = false;
        }

        protected override void OnInitialize() {
        }

        protected override void OnBeginPhase() {

            m_VisCtrl.CurrentLocation.State = CVisWorldLocation.EState.LOCKED;
            m_VisCtrl.SelectLocationInternal( m_VisCtrl.CurrentLocation );

            int sequenceNr = m_VisCtrl.CurrentLocation.SequenceIdx;
            // Dialog ids come from the location's sequence index: index 3 gives wm_unlock_3_pre
            // here and wm_unlock_3_post after the continent change.
            string dialogId = "wm_unlock_" + sequenceNr + "_pre";

            CDialogSequenceParams dialogParams = new CDialogSequenceParams() {
                Entries = CStaticDataManager.Instance.GetDialogEntries( dialogId ),
                OnCompleted = OnPreDialogSequenceCompleted,
            };
            m_HUD.PlayDialogSequence( dialogParams );
        }

        private void OnPreDialogSequenceCompleted() {
            Sound.CSoundManager.PlaySfx( "TODO unlock continent" );
            // Coroutines run on the visual controller because phases are plain classes without
            // StartCoroutine.
            m_VisCtrl.StartCoroutine( m_VisCtrl.ContinentChangeRoutine( m_VisCtrl.CurrentLocation.Continent, OnContinentChangeCompleted ) );
        }

        private void OnContinentChangeCompleted() {
            int sequenceNr = m_VisCtrl.CurrentLocation.SequenceIdx;
            string dialogId = "wm_unlock_" + sequenceNr + "_post";

            List<CDialogData.CEntry> postLocationDialog = CStaticDataManager.Instance.GetDialogEntries( dialogId );

            CDialogSequenceParams dialogParams = new CDialogSequenceParams() {
                Entries = postLocationDialog,
                OnCompleted = OnPostDialogSequenceCompleted,
            };
            m_HUD.PlayDialogSequence( dialogParams );
        }

        private void OnPostDialogSequenceCompleted() {
            m_VisCtrl.StartCoroutine( PlayUnlockEffectRoutine() );
        }

        private IEnumerator PlayUnlockEffectRoutine() {
            Sound.CSoundManager.PlaySfx( "sfx_me_worldmap_stage_unlock" );

            m_VisCtrl.CurrentLocation.PlayUnlockEffect();
            // The 0.27 s wait lets the unlock effect play before visual states are refreshed and
            // the phase completes.
            yield return new WaitForSeconds( 0.27f );

            m_VisCtrl.UpdateLocationsVisualStates();

            CompletePhase();
        }

        protected override void OnEndPhase() {
        }
    }
}
