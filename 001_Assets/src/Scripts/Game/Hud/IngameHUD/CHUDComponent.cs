/*
 * Shows and hides a HUD panel by sliding its root element vertically. SetActive drops any pending
 * request and applies the new state through a timer after two updates. Hiding tweens the root down
 * by its own height and then deactivates it. Showing places it below and tweens it up to zero.
 * m_inactive records the last state that was animated.
 */
using DG.Tweening;

namespace Game
{
	public abstract class CHUDComponent : CGuiLogicComponent
	{
		private bool m_inactive = true;
		private CTimerManager.STimer m_activationDelay;

		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();
		}

		internal void SetActive( bool _active )
		{
			if ( m_activationDelay != null )
			{
				CTimerManager.Instance.RemoveTimer( m_activationDelay );
			}

			m_activationDelay = CTimerManager.Instance.AddWaitForUpdates( string.Empty, 2, delegate ( CTimerManager.STimer _t )
			{
				if ( !m_inactive && !_active )
				{
					RootElement.DOKill( complete: false );
					RootElement.DOAnchorPosY( -RootElement.sizeDelta.y, 0.5f )
					.OnComplete( delegate
					{
						Active = false;
					} ).SetUpdate( true );

					m_inactive = true;

					return;
				}

				if ( m_inactive && _active )
				{
					RootElement.DOKill( false );
					RootElement.anchoredPosition = new UnityEngine.Vector2( 0, -RootElement.sizeDelta.y );
					Active = true;
					RootElement.DOAnchorPosY( 0, 0.5f )
						.SetUpdate( true );

					m_inactive = false;

					return;
				}

				// Reached when the requested state matches m_inactive, for example hiding an
				// already hidden panel, so no slide runs.
				Active = _active;
			} );
		}
	}
}
