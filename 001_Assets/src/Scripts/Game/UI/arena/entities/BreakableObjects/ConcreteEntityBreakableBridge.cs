/*
 * Drives a breakable bridge tile whose destruction state goes down each time a creature leaves it.
 * In play mode, Start picks the themed appearance and its animator before the base start applies
 * the state instantly. That instant apply registers a tile listener, and the listener feeds a copy
 * of the data with one less destruction step back through OnEntityStateChange. HandleStateChange
 * then plays the matching animator state, and once the bridge is destroyed OnStateChangeCompleted
 * deactivates the object. The bridge always reports zero height, and creatures may walk onto it
 * only until it is destroyed.
 */
using Data.Arena;
using UnityEngine;
using Assets.GameScripts.Helpers.ExtensionMethods;
using System;
using Game.Arena;
using static Game.CTypes;
using Game;

public class ConcreteEntityBreakableBridge : ConcreteEntity, ISimpleSessionAccess
{
    [SerializeField]
    private CThemedAssetVisibilitySwitch m_assetMap;

    private Animator m_animator;

    //breakable bridges have no height but need to know your renderers to calculate their own height
    private Renderer[] m_cachedRenderers = null;

    private GridTileEventListener m_tileEventListener;

    /// <summary>
    /// Set at construction, so the flag is present before Awake or Start run.
    /// </summary>
    public ConcreteEntityBreakableBridge()
    {
        SetProperty(EEntityProperty.PreventRangeShadow);
    }

    public override float GetMaxHeight()
    {
        return 0f;
    }

    /// <summary>
    /// Creatures may cross the bridge but never end a move on it.
    /// </summary>
    public override bool IsWalkableTarget(bool _byAI)
    {
	    return false;
    }

	public override bool IsWalkable
	{
		get { return !IsDestroyed; }
	}

	public bool IsDestroyed
	{
		get
		{
			return (m_staticData as BreakableBridgeEntity).Destroyed;
		}
	}

    protected override void Start()
    {
        // root stays null outside play mode, which is why both uses are guarded by the same check.
        Transform root = null;

        //WE would rather need to check for isPlaying but in PlayMode Tests it always returns FALSE
        if (Application.isPlaying)
        {
            //because we're not supposed to be called in edit mode. we may adapt this until we might use this component in othe editor screens
            EFaction theme = CArenaBuilder.Instance.FactionTheme;
            root = m_assetMap.GetAppearance(theme);
            m_animator = root.gameObject.GetComponentInRootOrChildren<Animator>();

            if (!m_animator)
            {
                StringExtensions.LogError("no animator found for breakable bridge in current theme!");
            }
        }

        // The themed animator must be found before this call, because the instant state apply
        // inside it plays the animator.
        base.Start();

        if (Application.isPlaying)
        {
            // Replaces the renderer that Awake found with the one under the active theme
            // appearance.
            m_renderer = root.gameObject.GetComponentInRootOrChildren<Renderer>();
        }
    }

    private void OnStateChangeCompleted(Action _onStateChanged = null)
    {
        if (IsDestroyed)
        {
            //we do not hide the object in order to use it only as floor, but destroy the fence post etc
            this.gameObject.SetActive(false);
        }

        _onStateChanged.InvokeIfNotNull();
    }

    /// <summary>
    /// Maps destruction states A, B and C to animator state names; any other value gives an empty
    /// string.
    /// </summary>
    private string DestructionToAnimationState(int _state)
    {
        switch (_state)
        {
            case (int)BreakableBridgeEntity.EDestructionState.A:
            {
                return "Destroyed";
            }

            case (int)BreakableBridgeEntity.EDestructionState.B:
            {
                return "Damaged";
            }

            case (int)BreakableBridgeEntity.EDestructionState.C:
            {
                return "Intact";
            }
        }

        return String.Empty;
    }

	protected override void HandleStateChange(EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
    {
		BreakableBridgeEntity currentData = m_staticData as BreakableBridgeEntity;
		BreakableBridgeEntity nextData = _newData as BreakableBridgeEntity;

		if (Application.isPlaying)
        {
	        // Instant apply jumps to the end of the target animation (normalized time 1) and
	        // registers the creature-left listener on the bridge tile.
	        if (_instant)
	        {
		        if (m_animator)
		        {
					m_animator.Play(DestructionToAnimationState(nextData.m_destructionState), 0, 1f);
		        }

				if (Application.isPlaying)//but also check again
				{
                    m_tileEventListener = new GridTileEventListener { Event = EGridTileEvent.CREATURE_LEFT_TILE, OnTrigger = OnCreatureLeftBridge, Priority = 1 };
                    CSimpleSessionAccessProvider.GridController(this).RegisterTileEvent(GridPos, m_tileEventListener);
				}

				OnStateChangeCompleted(_onStateChanged);
			}
			else
			{
				// Animates only when the destruction state changes; otherwise the completion runs
				// at once.
				if (currentData.m_destructionState != nextData.m_destructionState)
				{
					if (m_animator)
					{
						m_animator.SetTriggerWithCallback("DamageBridge", DestructionToAnimationState(nextData.m_destructionState), () => OnStateChangeCompleted(_onStateChanged));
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

            // AI is steered away from beside the bridge only while it is not destroyed.
            SetProperty(EEntityProperty.TryPreventAIBeside, !nextData.Destroyed);
        }
    }

    private void OnCreatureLeftBridge(Action _complete, SGridTileEventParams _params)
    {
        // Works on a clone so the current record is not changed before OnEntityStateChange; the
        // step drops by one and is clamped at 0, so 2 becomes 1 and 0 stays 0.
        DestructableEntity bridgeEntity = (m_staticData as DestructableEntity).Clone() as DestructableEntity;
        bridgeEntity.m_destructionState = Math.Max(0, bridgeEntity.m_destructionState - 1);

        OnEntityStateChange(bridgeEntity, _complete);
    }
}
