/*
 * Scene logic for the in-game HUD, which builds every sub-panel and exposes the calls the game
 * uses to show, hide and feed them. OnStart stores itself in the static CurrentInstance, creates
 * each component on a named transform, registers it and hides them all; OnEnd clears the static.
 * Most public methods set a component's data provider and then its visibility, or forward to a
 * component. Click and submit events on any selectable are rebroadcast as CONTROL_TRIGGERED with
 * the control's name.
 */
using Game.Arena;
using Game.Hud;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class CIngameHUD : CGuiLogicBase
	{
		/// <summary>
		/// Set in OnStart and cleared in OnEnd, so it is null outside that span; the mission
		/// complete screen reaches the HUD through it.
		/// </summary>
		public static CIngameHUD CurrentInstance;

		private CIngameQuestDialogComponent m_DialogComponent;
		private CIngameMissionFailedComponent m_MissionFailedComponent;
		public CIngameMissionFailedComponent MissionFailed { get { return m_MissionFailedComponent; } }
		private CIngameMissionCompleteComponent m_MissionCompleteComponent;
		public CIngameMissionCompleteComponent MissionComplete { get { return m_MissionCompleteComponent; } }
		private CIngameActionSelectionComponent m_ActionSelectionComponent;
		public CIngameActionSelectionComponent ActionSelection { get { return m_ActionSelectionComponent; } }
		private CIngameMinisActionComponent m_MinisAction;
		public CIngameMinisActionComponent MinisAction { get { return m_MinisAction; } }
		private CIngameTurnListComponent m_TurnListComponent;
		public CIngameTurnListComponent TurnList { get { return m_TurnListComponent; } }
		private CIngameUnitOverlayComponent m_UnitOverlayComponent;
		private CIngameSpecialSubUIComponent m_SpecialSubUIComponent;
		private CIngameSubtitleComponent m_SubtitleComponent;

		private CHudDialogSequenceHandler m_DialogSequenceHandler;

		public CIngameHUD()
		{
			Scene = "Hud_Ingame";
		}

		public override void OnStart()
		{
			base.OnStart();
			CurrentInstance = this;

			m_DialogComponent = new CIngameQuestDialogComponent();
			m_DialogComponent.Init( this, FindTransform( "Hud_Dialog", true ), false, false );
			AddGuiComponent( m_DialogComponent );
			// The handler wraps the dialog component, so it has to be created after
			// m_DialogComponent.
			m_DialogSequenceHandler = new CHudDialogSequenceHandler( m_DialogComponent );

			m_MissionFailedComponent = new CIngameMissionFailedComponent();
			m_MissionFailedComponent.Init( this, FindTransform( "Hud_MissionLose", true ), false, false );
			AddGuiComponent( m_MissionFailedComponent );

			m_MissionCompleteComponent = new CIngameMissionCompleteComponent();
			m_MissionCompleteComponent.Init( this, FindTransform( "Hud_MissionWon", true ), false, false );
			AddGuiComponent( m_MissionCompleteComponent );

			m_ActionSelectionComponent = new CIngameActionSelectionComponent();
			m_ActionSelectionComponent.Init( this, FindTransform( "Hud_ActionSelect", true ), false, false );
			AddGuiComponent( m_ActionSelectionComponent );

			m_TurnListComponent = new CIngameTurnListComponent();
			m_TurnListComponent.Init( this, FindTransform( "Hud_Turnlist", true ), false, false );
			AddGuiComponent( m_TurnListComponent );

			m_MinisAction = new CIngameMinisActionComponent();
			m_MinisAction.Init( this, FindTransform( "Hud_MinisAction", true ), false, false );
			AddGuiComponent( m_MinisAction );

			m_UnitOverlayComponent = new CIngameUnitOverlayComponent();
			m_UnitOverlayComponent.Init( this, FindTransform( "Hud_Entity2dOverlays", true ), false, false );
			AddGuiComponent( m_UnitOverlayComponent );

			m_SpecialSubUIComponent = new CIngameSpecialSubUIComponent();
			m_SpecialSubUIComponent.Init( this, FindTransform( "Hud_SpecialActionSubUI", true ), false, false );
			AddGuiComponent( m_SpecialSubUIComponent );

			m_SubtitleComponent = new CIngameSubtitleComponent();
			m_SubtitleComponent.Init( this, FindTransform( "Hud_Subtitle", true ), false, false );
			AddGuiComponent( m_SubtitleComponent );

			// Every panel starts hidden, and each one appears later through its own Activate,
			// SetActive or Active call.
			HideAllComponents();
		}

		public override void OnUGuiEvent( EventTriggerType _EventType, Selectable _Selectable )
		{
			base.OnUGuiEvent( _EventType, _Selectable );
			// Only clicks and submits are forwarded, with the GameObject name as payload, so
			// listeners tell controls apart by name.
			if ( _EventType == EventTriggerType.PointerClick || _EventType == EventTriggerType.Submit )
				INGAME_EVENT.CONTROL_TRIGGERED.Dispatch( _Selectable.name );
		}

		public void SetSceneActive()
		{
			UnityEngine.SceneManagement.SceneManager.SetActiveScene( SceneHandle );
		}

		public void ActivateCompletionScreen( CMissionCompleteParams _params )
		{
			// Hides the other panels first so that only one result screen is visible, with Won
			// choosing which one.
			HideAllComponents();

			if ( _params.Won )
			{
				m_MissionCompleteComponent.Activate( _params );
			}
			else
			{
				m_MissionFailedComponent.Activate( _params );
			}
		}

		public void ActivateTurnList( bool _activate )
		{
			m_TurnListComponent.Active = _activate;
		}

		public void ActivateSpecialSubUI( CBehaviourModePlugin _behaviourModePlugin )
		{
			// The provider is assigned before SetActive, and a null plugin slides the sub UI out.
			m_SpecialSubUIComponent.DataProvider = _behaviourModePlugin;
			m_SpecialSubUIComponent.SetActive( _behaviourModePlugin != null );
		}

		public void ActivateActionSelection( CPlayerUnitBehaviour _dataProvider )
		{
			// Visibility follows from the setter, which calls SetActive from the provider's pause
			// state, so a null provider hides the bar.
			m_ActionSelectionComponent.DataProvider = _dataProvider;
		}

		public void DeActivateActionSelection()
		{
			m_ActionSelectionComponent.SetActive( false );
		}

		public void ActivateMinisHud( CBehaviourModeMiniPlacement _dataProvider )
		{
			m_MinisAction.DataProvider = _dataProvider;
			m_MinisAction.SetActive( _dataProvider != null );
		}

		public void DeActivateMinisHud()
		{
			m_MinisAction.SetActive( false );
		}

		public void AddUnitOverlay( ConcreteEntityUnit _unit )
		{
			// The overlay is switched on at each add, and RemoveUnitOverlay never switches it off.
			m_UnitOverlayComponent.Active = true;
			m_UnitOverlayComponent.Add( _unit );
		}

		public void RemoveUnitOverlay( ConcreteEntityUnit _unit )
		{
			m_UnitOverlayComponent.Remove( _unit );
		}

		public void DisplaySubtitle( CHudSubtitleParams _params )
		{
			// The subtitle panel is turned on before the text is passed on, and nothing here hides
			// it again.
			m_SubtitleComponent.Active = true;
			m_SubtitleComponent.DisplaySubtitle( _params );
		}

		public override void OnEnd()
		{
			CurrentInstance = null;
			base.OnEnd();
		}

		public void DeactivateAll()
		{
		}

		public void ShowQuestDialog( CQuestDialogParams _param )
		{
			m_DialogComponent.Show( _param );
		}

		public void PlayDialogSequence( CDialogSequenceParams _params )
		{
			m_DialogSequenceHandler.PlayDialogSequence( _params );
		}

		/// <summary>
		/// Turns false when the dialog closes, because CloseDialog sets Active to false.
		/// </summary>
		public bool IsDialogOpen { get { return m_DialogComponent.Active; } }
	}
}
