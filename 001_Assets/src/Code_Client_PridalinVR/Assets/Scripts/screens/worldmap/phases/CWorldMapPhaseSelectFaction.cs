/*
 * Runs the world map phase in which the player picks a home faction, as a chain of callbacks and
 * coroutines. Beginning the phase blocks input and waits for the camera blend. A dialog then asks
 * for a choice and shows the faction selection along with a tutorial step. Confirming a continent
 * opens a yes/no requester. A yes stores the faction and saves, then a congratulation dialog, a
 * zoom onto the chosen continent and a tutorial dialog play before CompletePhase is called. Input,
 * the tutorial step and continent selectability are shared state that these steps switch on and
 * off.
 */
using UnityEngine;
using System.Collections;
using Game.Hud;
using Game.Menu;
using Game.Sound;

namespace Game.Worldmap
{
    /* Player selects faction at the beginning of the world map */
    public class CWorldMapPhaseSelectFaction : CWorldMapPhase
    {
		//--------------------------------------
		// Constructor
		//--------------------------------------
        public CWorldMapPhaseSelectFaction() : base(EWorldMapPhase.SELECT_FACTION)
        {
            // Pause and input start as allowed, but OnBeginPhase turns input off again until the
            // first dialog has finished.
            m_bPauseAllowed = true;
            m_bInputAllowed = true;
        }

		//--------------------------------------
		// Methods
		//--------------------------------------
        protected override void OnInitialize()
        {

        }

        protected override void OnBeginPhase()
        {
            // view setup
            m_VisCtrl.SetAlphaFade(0.0f);
            m_VisCtrl.SetCenterContinentSelectable(false);

            // Input stays off while the camera blends and the opening dialog plays;
            // OnAskForChoiceDialogSequenceCompleted turns it back on.
            m_bInputAllowed = false;

            m_VisCtrl.StartCoroutine(WaitCameraBlendingFinishedRoutine(OnCameraBlendingFinished));
        }

        private IEnumerator WaitCameraBlendingFinishedRoutine(System.Action _callback)
        {
            // The one second wait comes first so that IsBlending is not checked before the blend
            // has started, which would fire the callback too early.
            yield return new WaitForSeconds(1.0f); // Give it some time to start blending
            while (m_VisCtrl.CinemachineBrain.IsBlending) // Wait for the blending to finish
            {
                yield return null;
            }
            _callback(); // On blending finished
        }

        private void OnCameraBlendingFinished()
        {
            // Ask player to select faction
        
            string dialogId = "wm_choose_faction";

            CDialogSequenceParams parms = new CDialogSequenceParams
            {
                Entries = CStaticDataManager.Instance.GetDialogEntries(dialogId), 
                OnCompleted = OnAskForChoiceDialogSequenceCompleted
            };

            m_HUD.PlayDialogSequence(parms);
        }

        protected override void OnEndPhase()
        {
            // no visual deactivation here (br fading)
            m_VisCtrl.SetCenterContinentSelectable(true);
            m_HUD.SetFactionSelectionVisible(false);

            // Resetting the step to NONE makes OnContinentConfirmed ignore any further
            // confirmations once the phase has ended.
            m_Logic.TutorialStep = EWorldMapTutorialStep.NONE;

            m_bInputAllowed = true;
        }

        private void OnAskForChoiceDialogSequenceCompleted()
        {
            m_HUD.SetFactionSelectionVisible(true);

            // Update tutorial

            m_Logic.TutorialStep = EWorldMapTutorialStep.LEARN_CONTINENT_SELECTION;
            // Setting this step is what unlocks OnContinentConfirmed, which returns early while
            // the step is NONE.
            m_Logic.TutorialTimer = 0.2f;

            m_bInputAllowed = true;
        }

        protected override void OnContinentConfirmed()
        {
            // The step is NONE before the choice dialog has finished and after OnEndPhase, so
            // confirmations outside that window are ignored.
            if (m_Logic.TutorialStep == EWorldMapTutorialStep.NONE)
            {
                return;
            }

            //Ask if faction is corret, then say hello dialog

            // get description text for selected continent
            int desc = 0;

            // Maps the faction to a description text id for the requester; a faction other than
            // these four leaves desc at 0.
            switch (m_VisCtrl.SelectedContinent.Faction)
            {
                case CTypes.EFaction.ICE:
                    desc = 114;
                    break;

                case CTypes.EFaction.LAVA:
                    desc = 115;
                    break;

                case CTypes.EFaction.JUNGLE:
                    desc = 116;
                    break;

                case CTypes.EFaction.STONE:
                    desc = 117;
                    break;
            }

            // Title and button texts are fixed ids; the player's answer arrives later in
            // OnRequesterResult.
            CRequesterParams parms = new CRequesterParams
            {
                TitleTxtId = 118,
                DescTxtId = desc,
                ForwardTxtId = 113,
                BackwardTxtId = 721,
                ResultCallback = OnRequesterResult
            };

            m_HUD.EnableRequest(parms);
        }

        /// <summary>
        /// A declined requester does nothing: the selection stays visible and the tutorial step is
        /// unchanged, so a later confirmation opens the requester again.
        /// </summary>
        private void OnRequesterResult(bool _bConfirmed)
        {
            // faction choosen
            if (_bConfirmed)
            {
                // SelectFaction runs before the dialog, so the faction is set and a save is
                // attempted before any congratulation is shown.
                SelectFaction();

                // congratulate on choice
                string dialogId = "wm_congratulate_on_choice";

                CDialogSequenceParams parms = new CDialogSequenceParams
                {
                    Entries = CStaticDataManager.Instance.GetDialogEntries(dialogId),
                    OnCompleted = OnCongratulateOnChoiceDialogSequenceCompleted
                };

                m_HUD.PlayDialogSequence(parms);
            }
        }

        private void OnCongratulateOnChoiceDialogSequenceCompleted()
        {
            // Zoom in onto personal continent
            m_VisCtrl.StartCoroutine(InitialZoomInRoutine());
        }

        private IEnumerator InitialZoomInRoutine()
        {
            // Input is blocked for the whole zoom and the following dialog; nothing in this phase
            // turns it back on before OnEndPhase.
            m_bInputAllowed = false;

            yield return new WaitForSeconds(0.5f);

            m_VisCtrl.ZoomIn(m_VisCtrl.SelectedContinent, false);

            // wait
            while (m_VisCtrl.PolarCam.IsAnimating)
            {
                yield return null;
            }

            // play introduction dialog for player continent
            string dialogId = "wm_tut_continent";

            CDialogSequenceParams parms = new CDialogSequenceParams
            {
                Entries = CStaticDataManager.Instance.GetDialogEntries(dialogId),
                OnCompleted = OnIntroductionDialogSequenceCompleted
            };

            m_HUD.PlayDialogSequence(parms);

            // continue in next phase
        }

        private void OnIntroductionDialogSequenceCompleted()
        {
            // Ends the phase only after the last dialog of the chain has finished.
            CompletePhase();
        }

        /* Select player faction */
        private void SelectFaction()
        {
            // Order matters here: the faction is written to player data before the save call so
            // the saved slot can contain it, and InitForPlayerFaction runs before the current
            // location is selected on the chosen continent.
            CSoundManager.PlaySfx("sfx_me_button_start", false);

            // get selected continent
            CVisWorldContinent vis = m_VisCtrl.SelectedContinent;

            CDralaviaDebug.Log("Faction Selected:" + vis.Faction);

            // set player faction
            CZaltetixPlayerDataManager.Instance.PlayerFaction = vis.Faction;

            // save game
            CSaveDataManager.Instance.SaveCurrentSlotIfDirty();

            // make adjustments based on faction selection
            m_VisCtrl.InitForPlayerFaction();

            // select current location on continent
            m_VisCtrl.SelectCurrentLocationOnContinent(vis);

            // disable faction selection
            m_HUD.SetFactionSelectionVisible(false);
        }
    }
}
