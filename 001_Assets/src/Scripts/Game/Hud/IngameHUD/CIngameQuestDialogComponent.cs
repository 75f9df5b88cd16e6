/*
 * Modal dialog that shows a localized description. Show saves the enabled input maps, switches to
 * the menu maps, and starts a 0.25 s delay during which submit is ignored. OnUpdate closes the
 * dialog on submit once the delay ends. Closing restores the saved maps and invokes OnConfirmed.
 */
using Rewired;
using UnityEngine;

namespace Game
{
	public class CQuestDialogParams
	{
		public int TitleTextId;
		public int DescTextId;
		public System.Action OnConfirmed;
	}

	public class CIngameQuestDialogComponent : CGuiLogicComponent
	{
		private CQuestDialogParams m_Param;
		private UnityEngine.UI.TextAssignerFetcherDRALAVIA m_TxtAssigner;

		private const float m_ResultDelayConst = 0.25f;
		private float m_ResultDelay = m_ResultDelayConst;

		private System.Collections.Generic.List<int> m_EnabledRewiredInputMapsBeforeOpening;

		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();
			m_TxtAssigner = this.FindElement<UnityEngine.UI.TextAssignerFetcherDRALAVIA>( "grp_Info", true );
		}

		public void Show( CQuestDialogParams _param )
		{
			Game.Sound.CSoundManager.PlayPopupDialog( false );

			m_Param = _param;
			m_TxtAssigner.SetLocaId( 1, m_Param.DescTextId );

			m_EnabledRewiredInputMapsBeforeOpening = Game.Input.InputHandler.Instance.GetEnabledMaps();
			Game.Input.InputHandler.Instance.SetSingleMapEnabeldByCategoryId( Game.Input.InputHandler.CID_CATEGORY_MENUS );

			Active = true;
			m_ResultDelay = m_ResultDelayConst;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if ( m_ResultDelay > 0.0f )
			{
				// Unscaled time lets the delay run even when the time scale is zero.
				m_ResultDelay -= Time.unscaledDeltaTime;

				if ( m_ResultDelay < 0.0f )
				{
					m_ResultDelay = 0.0f;
				}
			}

			// The small margin above zero ensures the check passes once the delay has been clamped
			// to 0.
			if ( m_ResultDelay <= 0.01f && Game.Input.InputHandler.PlayerInput.Gui_Submit( true ) )
			{
				CloseDialog();
			}
		}

		public override void OnUGuiButtonReleased( UnityEngine.UI.Selectable _Button, string _EventIdentifier )
		{
			base.OnUGuiButtonReleased( _Button, _EventIdentifier );
		}

		private void CloseDialog()
		{
			Active = false;

			Game.Input.InputHandler.Instance.SetEnabledMaps( m_EnabledRewiredInputMapsBeforeOpening );

			// m_Param is cleared before the callback, so a callback that calls Show again keeps
			// its new parameters.
			var param = m_Param;
			m_Param = null;
			if ( param.OnConfirmed != null ) param.OnConfirmed();
		}
	}
}
