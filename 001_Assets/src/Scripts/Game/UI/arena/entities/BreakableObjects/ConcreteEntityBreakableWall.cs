/*
 * Drives a breakable wall that blocks movement until it is destroyed. In play mode, Start resolves
 * the themed appearance, caches its renderers and animator, and then lets the base start apply the
 * state instantly. When the wall goes from intact to destroyed, the DestroyWall trigger plays and
 * its callback fades the renderers out and deactivates the object after a timer. Each finished
 * state change recalculates render heights at GridPos, since GetMaxHeight depends on whether the
 * wall still stands.
 */
using Data.Arena;
using DG.Tweening;
using UnityEngine;
using Assets.GameScripts.Helpers.ExtensionMethods;
using System;
using Game.Arena;
using static Game.CTypes;
using Game;

public class ConcreteEntityBreakableWall : ConcreteEntity, ISimpleSessionAccess
{
    [SerializeField]
    private CThemedAssetVisibilitySwitch m_assetMap;

    private Animator m_animator;

    private Renderer[] m_cachedRenderers = null;

	private Transform m_themeRoot;

    /// <summary>
    /// Zero once destroyed or before the renderers are cached, which only happens in play mode;
    /// otherwise the highest of the cached renderers.
    /// </summary>
    public override float GetMaxHeight()
    {
	    if (IsDestroyed || m_cachedRenderers == null)
	    {
		    return 0;
	    }

	    return m_cachedRenderers.GetHighestRenderer();
    }

	/// <summary>
	/// Walkable exactly when destroyed, regardless of IsShown.
	/// </summary>
	public override bool IsWalkable
	{
		get
		{
			return IsDestroyed;
		}
	}

	public bool IsDestroyed
	{
		get
		{
			return (m_staticData as WallEntity).Destroyed;
		}
	}

	protected override void Start()
	{
        //WE would rather need to check for isPlaying but in PlayMode Tests it always returns FALSE
        if (Application.isPlaying)
        {
            //because we're not supposed to be called in edit mode. we may adapt this until we might use this component in othe editor screens
            EFaction theme = CArenaBuilder.Instance.FactionTheme;
			m_themeRoot = m_assetMap.GetAppearance(theme);

            if (m_cachedRenderers == null)
            {
				m_cachedRenderers = m_themeRoot.GetComponentsInChildren<Renderer>();
            }

			m_animator = m_themeRoot.gameObject.GetComponentInRootOrChildren<Animator>();

            if (!m_animator)
            {
                StringExtensions.LogError("no animator found for breakable wall in current theme!");
            }
        }

        base.Start();

        if (Application.isPlaying)
        {
            // Heights are recalculated after the base start so that the state just applied is
            // reflected.
            CArenaSession.Instance.GridController.RecalculateRenderHeights(GridPos);
        }
	}

    private void OnStateChangeCompleted(Action _onStateChanged = null)
    {
        CArenaSession.Instance.GridController.RecalculateRenderHeights(GridPos);
        _onStateChanged.InvokeIfNotNull();
    }

	protected override void HandleStateChange(EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
	{
		WallEntity currentData = m_staticData as WallEntity;
		WallEntity nextData = _newData as WallEntity;

		if (Application.isPlaying)
		{
			// The wall can be targeted for destruction only while it stands.
			SetProperty(EEntityProperty.DestructableByPlayer, !nextData.Destroyed);

			if (_instant)
			{
				if (m_animator)
				{
					m_animator.Play(nextData.Destroyed ? "Destroyed" : "Idle", 0, 1f);
				}

				OnStateChangeCompleted(_onStateChanged);
			}
			else
			{
				// Only the intact-to-destroyed transition animates; every other change, including
				// destroyed to intact, completes without animation or fade.
				if (!currentData.Destroyed && nextData.Destroyed)
				{
					if (m_animator)
					{
						m_animator.SetTriggerWithCallback("DestroyWall", "Destroyed", () =>
						{
							FadeOut();
							OnStateChangeCompleted(_onStateChanged);
						});
					}
					else
					{
						OnStateChangeCompleted(_onStateChanged);
					}
				}
				else
				{
					OnStateChangeCompleted(_onStateChanged);
				}
			}
		}
	}
    /// <summary>
    /// Puts the container's fade material on every cached renderer, turns off its shadows and
    /// tweens _AlphaFade to 0 over 0.3 seconds, then after 0.6 seconds deactivates the object if it
    /// still exists.
    /// </summary>
    private void FadeOut()
    {
        CMaterialContainer matContainer = m_themeRoot.GetComponent<CMaterialContainer>();
        Material mat = matContainer.Get();

        foreach (Renderer rend in m_cachedRenderers)
        {
	        rend.material = mat;
	        //remove shadow 
	        rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
	        rend.material.DOFloat(0f, "_AlphaFade", 0.3f);
        }

        //destroy gameobj after animation time
        CTimerManager.Instance.AddTimer(string.Empty, 0.6f, _t =>
		{
			if (this.gameObject)
			{
				this.gameObject.SetActive(false);
			}
		});
    }
}
