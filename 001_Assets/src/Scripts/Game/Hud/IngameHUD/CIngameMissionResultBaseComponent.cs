/*
 * Shared base for the win and lose screens. Showing switches input to the menu maps, fades the
 * background in from the transparency set at init, slides the banner in from y 150, and calls
 * OnFadeInComplete when the fade ends. Hiding restores the in-game maps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class CIngameMissionResultBaseComponent : CGuiLogicComponent
	{
		protected CMissionCompleteParams m_params;

		private Image m_background;
		private RectTransform m_banner;

		public void Activate( CMissionCompleteParams _params )
		{
			// Stored before Active is set, because subclass activation code reads m_params.
			m_params = _params;
			Active = true;
		}

		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();

			m_background = this.FindElement<Image>( "Background", true );
			var color = m_background.color;
			color.a = 0;
			m_background.color = color;

			m_banner = FindTransform( "Banner", true );
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			Game.Input.InputHandler.Instance.SetSingleMapEnabeldByCategoryId( Game.Input.InputHandler.CID_CATEGORY_MENUS );

			m_background.DOFade( 1, 0.8f )
				.OnComplete( OnFadeInComplete );

			m_banner.DOAnchorPosY( 150, 1.5f )
				.SetEase( Ease.OutBack )
				.From();
		}

		protected virtual void OnFadeInComplete()
		{

		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();

			Game.Input.InputHandler.Instance.SetSingleMapEnabeldByCategoryId( Game.Input.InputHandler.CID_CATEGORY_INGAME );
		}

		protected void DeactivateAndConfirm()
		{
			// Hidden before the callback runs, so the in-game input maps are already restored when
			// it runs.
			Active = false;
			m_params.ConfirmCallback.InvokeIfNotNull();
		}
	}
}
