/*
 * Win screen that shows stars, turn counts and up to three earned mini packs, then animates the
 * packs into the mini inventory list. OnActivate fills the pack slots, the list counts excluding
 * the rewards, the stars and the button label, and only then starts the base fade. The first
 * continue press with packs present starts a chain: each pack unpacks, flies to its list entry,
 * fades out and adds one to that count before the next pack starts. Any later press, or a press
 * with no packs, hides the screen and confirms.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Arena;
using Game.Data;
using Game.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class CIngameMissionCompleteComponent : CIngameMissionResultBaseComponent
	{
		private TextMeshProUGUI m_buttonLabel;

		private UiList m_minisList;

		/// <summary>
		/// Sized to match the Star1 to Star3 and Pack_1 to Pack_3 elements found in
		/// OnInitGuiElements.
		/// </summary>
		private Image[] m_stars = new Image[3];
		private CShotRenderer[] m_miniRenderers = new CShotRenderer[3];
		private List<CEntityShotMiniUnpack> m_activePacks = new List<CEntityShotMiniUnpack>( 3 );

		private List<EMiniModifierType> m_miniPresentationBuffer;

		private Image m_flyingMini;
		private RectTransform m_flyingMiniTransform;
		private Vector2 m_flyingMiniBasePos;

		private TextMeshProUGUI m_reqTurns;
		private TextMeshProUGUI m_3starTurnLimit;

		/// <summary>
		/// Static and shared, cleared and refilled on each activation; a repeated modifier type in
		/// the list would make Add throw.
		/// </summary>
		private static Dictionary<EMiniModifierType, CUIMiniPresentationEntry> m_miniTypeToEntry = new Dictionary<EMiniModifierType, CUIMiniPresentationEntry>();
		private bool m_isUnpacking;

		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();
			m_buttonLabel = this.FindElement<TextMeshProUGUI>( "BtnWonContinueLabel", true );

			m_minisList = this.FindElement<UiList>( "minies_selector", true );
			m_minisList.FetchEntries();

			m_flyingMini = this.FindElement<Image>( "FlyingMini", true );
			m_flyingMini.enabled = false;

			m_reqTurns = this.FindElement<TextMeshProUGUI>( "RequiredTurns", true );
			m_3starTurnLimit = this.FindElement<TextMeshProUGUI>( "3StarLimit", true );

			for ( int i = 0; i < m_miniRenderers.Length; ++i )
			{
				m_miniRenderers[i] = this.FindElement<CShotRenderer>( "Pack_" + ( i + 1 ), true );
			}

			for ( int i = 0; i < m_stars.Length; ++i )
			{
				m_stars[i] = this.FindElement<Image>( "Star" + ( i + 1 ), true );
			}
		}

		protected override void OnActivate()
		{
			var miniModifiers = m_params.Rewards.m_minis;

			for ( int i = 0; i < m_miniRenderers.Length; i++ )
			{
				var miniRenderer = m_miniRenderers[i];
				// IsInsideBounds handles rewards with fewer than three entries, and NONE slots
				// stay hidden.
				bool showMini = miniModifiers.IsInsideBounds( i ) && miniModifiers[i] != EMiniModifierType.NONE;
				miniRenderer.gameObject.SetActive( showMini );

				if ( showMini )
				{
					var pack = miniRenderer.ShotInstance as CEntityShotMiniUnpack;
					pack.SetMini( miniModifiers[i], i );
					m_activePacks.Add( pack );
				}
			}

			// Label text id 1512 is used while packs remain and 100 otherwise; UnpackAll switches
			// it to 100.
			m_buttonLabel.text = m_activePacks.Count > 0 ? LocaExtensionsDRALAVIA.Localize( 1512 ) : LocaExtensionsDRALAVIA.Localize( 100 );

			m_miniTypeToEntry.Clear();
			var entries = m_minisList.Entries;

			for ( int i = 0; i < entries.Count; i++ )
			{
				var entry = entries[i] as CUIMiniPresentationEntry;
				var modifierType = entry.ModifierType;
				m_miniTypeToEntry.Add( modifierType, entry );

				int miniCount = Arena.CSessionDataProviderMinis.GetMiniCount( modifierType, true );
				int earnedMiniCount = m_params.Rewards.GetMiniCount( modifierType );
				// Shows the count as it was before the reward, so that the unpack animation can
				// add the reward back. For example, 5 owned with 2 earned displays 3. If owned
				// plus earned exceeds MINI_CAP_PER_TYPE, the cap itself is shown instead.
				int miniCountWithoutEarned = miniCount - earnedMiniCount;

				if ( miniCount + earnedMiniCount > Constants.MINI_CAP_PER_TYPE )
				{
					miniCountWithoutEarned = Constants.MINI_CAP_PER_TYPE;
				}

				entry.SetAmount( miniCountWithoutEarned );
			}

			int requiredTurns = m_params.RequiredRounds;
			var generalLevelSettings = Arena.CArenaSession.Instance.LevelData.Contents.GeneralLevelSettings;
			int stars = generalLevelSettings.GetStars( requiredTurns );

			for ( int i = 0; i < m_stars.Length; ++i )
			{
				m_stars[i].enabled = ( i < stars );
			}

			// Displayed values are one more than the stored rounds, so RequiredRounds 4 shows "5".
			m_reqTurns.text = ( requiredTurns + 1 ).ToString();
			m_3starTurnLimit.text = ( generalLevelSettings.m_3starRound + 1 ).ToString();

			// Called last so that the fade and banner animation start only after all content is
			// filled.
			base.OnActivate();
		}

		protected override void OnFadeInComplete()
		{
			base.OnFadeInComplete();
			CIngameHUD.CurrentInstance.SetSceneActive();
			m_params.FadeInCompleteCallback.InvokeIfNotNull();

			m_miniPresentationBuffer = new List<EMiniModifierType>( m_params.Rewards.m_minis );
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		private void UnpackAll()
		{
			m_buttonLabel.text = LocaExtensionsDRALAVIA.Localize( 100 );
			ProcessUnpack();
			// Set after the first pack starts, so the next continue press goes to
			// DeactivateAndConfirm even while the animation is still running.
			m_isUnpacking = true;
		}

		private void ProcessUnpack()
		{
			// An empty list ends the chain, and that includes the call made after the last pack.
			if ( m_activePacks.Count == 0 )
			{
				return;
			}

			var pack = m_activePacks[0];
			// Taking from the front unpacks the packs in slot order.
			m_activePacks.RemoveAt( 0 );

			pack.Unpack( () =>
			{
				var renderer = m_miniRenderers[pack.SlotIdx];
				var targetEntry = m_miniTypeToEntry[pack.MiniType];
				var targetEntryTransform = targetEntry.transform as RectTransform;

				renderer.transform.DOMove( targetEntryTransform.position, 0.8f )
					.OnComplete( () =>
							{
								renderer.DOFade( 0.0f, 0.2f ).SetEase( Ease.Linear )
									.OnComplete( () =>
									{
										// Adds one to the entry and passes ProcessUnpack as the
										// callback, which makes the packs play one after another.
										targetEntry.AdjustAmountAnimated( 1, ProcessUnpack );
										Game.Sound.CSoundManager.PlaySfx( "sfx_ing_gui_roundmatch_win_booster_2_claim", false );
									} );
							} );

				// The shrink to half size runs alongside the 0.8 s move and lasts 1 s.
				renderer.rectTransform.DOScale( Vector3.one * 0.5f, 1.0f );
			} );
		}

		public override void OnUGuiButtonReleased( Selectable _Button, string _EventIdentifier )
		{
			base.OnUGuiButtonReleased( _Button, _EventIdentifier );

			if ( _EventIdentifier == "BtnWonContinue" )
			{
				if ( !m_isUnpacking && m_activePacks.Count > 0 )
				{
					UnpackAll();
				}
				else
				{
					DeactivateAndConfirm();
				}
			}
		}
	}
}
