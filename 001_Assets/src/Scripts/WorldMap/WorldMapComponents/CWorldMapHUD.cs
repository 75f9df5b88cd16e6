/*
 * GUI logic for the world map HUD scene. OnStart builds each sub-component on its named child
 * transform and registers it with the base. It also wraps the dialog and subtitle components in
 * sequence handlers, which the public play methods forward to. The other public methods toggle
 * panels and report whether a requester or dialog is open, so all of them rely on OnStart having
 * run first.
 */
using Game.Hud;
using Game.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Worldmap
{
	public class CWorldMapHUD : CGuiLogicBase
	{
        /// <summary>
        /// Sets the name of the scene this HUD's UI comes from.
        /// </summary>
        public CWorldMapHUD()
        {
			base.Scene = "Hud_Worldmap";
		}

		public CWorldMapActionSelectionComponent ActionSelectionComponent => m_ActionSelectionComponent;

		public override void OnStart()
		{
			base.OnStart();

			m_FactionSelectionComponent = new CWorldMapFactionSelectionComponent();
			m_FactionSelectionComponent.Init(this, FindTransform("Hud_WorldMap_FactionSelect", true));
			AddGuiComponent(m_FactionSelectionComponent);

			m_ActionSelectionComponent = new CWorldMapActionSelectionComponent();
			m_ActionSelectionComponent.Init(this, FindTransform("Hud_WorldMap_ActionSelect", true));
			AddGuiComponent(m_ActionSelectionComponent);

			m_DialogComponent = new CIngameQuestDialogComponent();
			m_DialogComponent.Init(this, FindTransform("Hud_Dialog", true));
			AddGuiComponent(m_DialogComponent);
			// The handler drives the dialog component created just above.
			m_DialogSequenceHandler = new CHudDialogSequenceHandler( m_DialogComponent );

			m_SubtitleComponent = new CIngameSubtitleComponent();
			m_SubtitleComponent.Init(this, FindTransform("Hud_Subtitle", true), false, true);
			AddGuiComponent(m_SubtitleComponent);
			m_SpeechSequenceHandler = new CHudSpeechSequenceHandler(m_SubtitleComponent);
			
			m_RequesterComponent = new CMenuBaseRequesterComponent( true );
			m_RequesterComponent.Init(this, FindTransform("Requester", true));
			AddGuiComponent(m_RequesterComponent);

			// The continent tutorial overlay starts hidden until SetupTutorialStep turns it on.
			m_TutOverlayContinentSelect = FindTransform("TutorialOverlay_ContinentSelect", true);
			m_TutOverlayContinentSelect.gameObject.SetActive(false);

		}

		/// <summary>
		/// True while either the requester or the quest dialog is active.
		/// </summary>
		public bool IsPopupOpen()
		{
			return (m_RequesterComponent.Active || m_DialogComponent.Active);
		}

		/// <summary>
		/// The flag caches the last requested state, so SetActive runs only on a change; because it
		/// starts false, a first call with false skips SetActive whatever the bar's actual state.
		/// </summary>
		public void UpdateActionBarVisibility(bool _shouldBeVisible)
		{
			if (m_bActionSelectComponentVisible != _shouldBeVisible)
			{
				m_ActionSelectionComponent.SetActive(_shouldBeVisible);
			}
			m_bActionSelectComponentVisible = _shouldBeVisible;
		}

		public void SetFactionSelectionVisible(bool _visible)
		{
			m_FactionSelectionComponent.Active = _visible;
		}

		/// <summary>
		/// Shows the overlay only for LEARN_CONTINENT_SELECTION; any other step hides it.
		/// </summary>
		public void SetupTutorialStep(EWorldMapTutorialStep _step)
		{
			m_TutOverlayContinentSelect.gameObject.SetActive( _step == EWorldMapTutorialStep.LEARN_CONTINENT_SELECTION );
		}

		/// <summary>
		/// Activates the requester first, then fills it from the parameters.
		/// </summary>
		public void EnableRequest(CRequesterParams _params)
		{
			m_RequesterComponent.Active = true;
			m_RequesterComponent.Setup(_params);
		}

		public bool IsRequestActive()
		{
			return m_RequesterComponent.Active;
		}

		public void PlayDialogSequence(CDialogSequenceParams _params)
		{
			m_DialogSequenceHandler.PlayDialogSequence(_params);
		}

		public void PlaySpeechSequence(CSpeechSequenceParams _params)
		{
			m_SpeechSequenceHandler.PlaySpeechSequence(_params);
		}

		public bool IsDialogOpen => m_DialogComponent.Active;

		private CHudSpeechSequenceHandler m_SpeechSequenceHandler;
	    private RectTransform m_TutOverlayContinentSelect;

		// helper member.
		private bool m_bActionSelectComponentVisible = false;

		private CWorldMapActionSelectionComponent m_ActionSelectionComponent;
		private CWorldMapFactionSelectionComponent m_FactionSelectionComponent;
		private CMenuBaseRequesterComponent m_RequesterComponent;
		private CIngameQuestDialogComponent m_DialogComponent;
        private CHudDialogSequenceHandler m_DialogSequenceHandler;

        private CIngameSubtitleComponent m_SubtitleComponent;
	}
}
