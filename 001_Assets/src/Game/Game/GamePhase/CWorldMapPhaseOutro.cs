/*
 * Last world-map phase, queued when the final location has just been completed, with pause and
 * input both disabled. Beginning it goes straight to OnSwordTakenSpeechCompleted, which loads the
 * credits menu screen through CLogicStarter, passing the world-map logic.
 */
using Game.Data;
using Game.Hud;
using Game.Menu;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Worldmap {
    public class CWorldMapPhaseOutro : CWorldMapPhase {
        public CWorldMapPhaseOutro() : base( EWorldMapPhase.OUTRO ) {
            // The logic still calls OnUpdate every frame while this phase is at the front, because
            // phase updates are not gated by these flags. The flags only stop pause handling and
            // the logic's own navigation.
            m_bPauseAllowed = false;
            m_bInputAllowed = false;
        }

        protected override void OnInitialize() {
        }

        protected override void OnBeginPhase() {
            OnSwordTakenSpeechCompleted();
        }

        private void OnOutroDialogCompleted() {
            m_VisCtrl.PlayOutroSword();

            string dialogId = "wm_outro_2";

            CDialogSequenceParams dialogParams = new CDialogSequenceParams() {
                Entries = CStaticDataManager.Instance.GetDialogEntries( dialogId ),
                OnCompleted = OnOutroDialogSwordCompleted,
            };
            m_HUD.PlayDialogSequence( dialogParams );
        }

        private void OnOutroDialogSwordCompleted() {
            m_bOutroSwordPlaying = true;
            m_fInputDelay = 0.5f;
        }

        protected override void OnUpdate() {
            // Once the sword flag is set, a confirm press or left-click trigger counts only after
            // m_fInputDelay has run down. Clearing the flag first means a click acts once.
            if( m_bOutroSwordPlaying ) {

                if( m_fInputDelay > 0.0f )
                    m_fInputDelay -= Time.deltaTime;

                if( m_fInputDelay <= 0.0f ) {
                    if( Input.InputHandler.PlayerInput.Worldmap_Confirm() || Input.InputHandler.PlayerInput.Gui_MouseLeft( Input.FetchType.TRIG ) ) {
                        m_bOutroSwordPlaying = false;
                        OnSwordClicked();
                    }
                }
            }
        }

        private bool m_bOutroSwordPlaying;
        private float m_fInputDelay;

        private void OnSwordClicked() {
            // The coroutine runs on the visual controller because a phase is a plain class without
            // StartCoroutine.
            m_VisCtrl.StartCoroutine( SwordTakenRoutine() );
        }

        private IEnumerator SwordTakenRoutine() {

            // Wait a little (swordtaken anim)
            m_VisCtrl.PlayOutroSwordTakenAndWhiteFade();

            // Waits 3.5 s after starting the sword-taken animation and white fade, then shows the
            // won speech and waits 4 s more before loading the credits.
            yield return new WaitForSeconds( 3.5f );

            // Show Text
            string dialogId = "wm_outro_won";

            CSpeechSequenceParams speechParams = new CSpeechSequenceParams() {
                Entries = CStaticDataManager.Instance.GetDialogEntries( dialogId ),
            };
            m_HUD.PlaySpeechSequence( speechParams );

            // Wait to read text, then start credits
            yield return new WaitForSeconds( 4f );

            OnSwordTakenSpeechCompleted();
        }

        private void OnSwordTakenSpeechCompleted() {
            CLogicStarter.LoadMenu( CDralaviaMenuScreen.MenuScreens.CREDITS, m_Logic );
        }

        protected override void OnEndPhase() {
        }
    }
}
