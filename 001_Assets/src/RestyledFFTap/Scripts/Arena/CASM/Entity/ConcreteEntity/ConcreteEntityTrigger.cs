/*
 * Floor button or switch that runs timeline navigation data when a creature stops on its tile and,
 * for non-one-time types, again when the creature leaves. An instant HandleStateChange picks the
 * visible variant, sets its fade to inactive and registers a stop listener on the tile.
 * OnStoppedOnTrigger either arms a leave listener or, for one-time triggers, removes the stop
 * listener; both listeners end in OnTriggered. OnTriggered updates the fade, applies the matching
 * navigation data and holds the tile event's completion until flow control returns. Two updates
 * after Start, it draws path lines to each entity its navigation data controls.
 */
using System.Collections.Generic;

using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using DG.Tweening;
using Game;
using Game.Arena;
using Game.Sound;
using UnityEngine;
using Entity = Data.Arena.TriggerEntity;

public class ConcreteEntityTrigger : ConcreteEntity, ISimpleSessionAccess
{
    public CThemedAssetVisibilitySwitch m_button;
    public CThemedAssetVisibilitySwitch m_switch;

    /// <summary>
    /// Values written to the fade material property: inactive while idle or released, active while
    /// pressed.
    /// </summary>
    private const float INACTIVE_FADE = .2f;
    private const float ACTIVE_FADE = 1f;
    private const string FADE_KEY = "_MagicFade";

    private GridTileEventListener m_tileLeftEventListener;
    private GridTileEventListener m_tileEnteredEventListener;

    /// <summary>
    /// Filled by DrawPathToControlledEntities; StayTrigger types hide these lines when a handled
    /// trigger returns flow control.
    /// </summary>
    private List<CPathRenderer> m_activePaths = new List<CPathRenderer>(2);

    public ConcreteEntityTrigger()
    {
        SetProperty(EEntityProperty.PreventFaker, true);
    }

    public override bool IsWalkableTarget(bool _byAI)
    {
        // Players may choose this tile as a target; AI may not.
        return !_byAI;
    }

    private bool IsOneTimeTrigger
    {
        get
        {
            return (m_staticData as Entity).m_switchType == Entity.TriggerType.OneTimeTrigger;
        }
    }

    protected override void HandleStateChange(Data.Arena.EntityBase _newData, bool _instant = false, System.Action _onStateChanged = null)
    {
        if (!Application.isPlaying)
            return;

        if (_instant)
        {
            bool oneTimeTrigger = IsOneTimeTrigger;

            // One-time triggers show the button and fade its first material; other types show the
            // switch and fade its second material.
            m_button.gameObject.SetActive(oneTimeTrigger);
            m_switch.gameObject.SetActive(!oneTimeTrigger);
            var appearance = (oneTimeTrigger ? m_button : m_switch).GetAppearance(CArenaBuilder.Instance.FactionTheme);
            // m_renderer is replaced here, so the fade writes in OnTriggered go to the chosen
            // variant's renderer.
            m_renderer = appearance.gameObject.GetComponentInRootOrChildren<Renderer>();

            m_renderer.materials[oneTimeTrigger ? 0 : 1].SetFloat(FADE_KEY, INACTIVE_FADE);

            if (Application.isPlaying)
            {
                m_tileEnteredEventListener = new GridTileEventListener()
                {
                    Event = EGridTileEvent.CREATURE_STOPPED_ON_TILE,
                    OnTrigger = OnStoppedOnTrigger,
                    Priority = 1
                };
                CSimpleSessionAccessProvider.GridController(this).RegisterTileEvent(GridPos, m_tileEnteredEventListener);
            }
        }

        // Reached on every path, including outside play mode and non-instant changes.
        _onStateChanged.InvokeIfNotNull();
    }

    private void OnStoppedOnTrigger(System.Action _complete, SGridTileEventParams _params)
    {
        // A repeatable trigger arms a leave listener on each stop, while a one-time trigger drops
        // its stop listener so it fires only once.
        if (!IsOneTimeTrigger)
        {
            m_tileLeftEventListener = new GridTileEventListener()
            {
                Event = EGridTileEvent.CREATURE_LEFT_TILE,
                OnTrigger = OnLeftTrigger,
                Priority = 1
            };
            CSimpleSessionAccessProvider.GridController(this).RegisterTileEvent(GridPos, m_tileLeftEventListener);
        }
        else
        {
            CSimpleSessionAccessProvider.GridController(this).UnregisterTileEvent(GridPos, m_tileEnteredEventListener);
        }

        OnTriggered(_complete, _params);
    }

    private void OnLeftTrigger(System.Action _complete, SGridTileEventParams _params)
    {
        // The listener removes itself, so each stop is followed by at most one reported leave.
        CSimpleSessionAccessProvider.GridController(this).UnregisterTileEvent(GridPos, m_tileLeftEventListener);

        OnTriggered(_complete, _params);
    }

    private bool HasAnyTileLeftEvent()
    {
        // True if any no-trigger navigation entry has a goto type other than the default.
        foreach (TimeLineGotoVO vo in (m_staticData as Entity).m_noTriggerTimelineNav.m_gotoDatas)
        {
            if (vo.m_gotoType != default(GotoType))
                return true;
        }

        return false;
    }

    private void OnTriggered(System.Action _complete, SGridTileEventParams _params)
    {
        CSoundManager.PlaySfx("sfx_map_elements_universal_button", false);

        // Any tile event other than leaving counts as a press.
        bool isActivation = _params.m_event != EGridTileEvent.CREATURE_LEFT_TILE;

        m_renderer.materials[IsOneTimeTrigger ? 0 : 1].SetFloat(FADE_KEY, isActivation ? ACTIVE_FADE : INACTIVE_FADE);
        Entity d = m_staticData as Entity;

        // A release with nothing to navigate completes at once. Otherwise completion waits for
        // RETURN_FLOW_CONTROL, which also hides path lines for StayTrigger types and dispatches
        // TRIGGER_HANDLED with this entity's id.
        if (!isActivation && !HasAnyTileLeftEvent())
        {
            _complete();
        }
        else
        {
            EventBusExtensions.Register(INGAME_EVENT.RETURN_FLOW_CONTROL, (CEventBusParams _p) =>
            {
                if (d.m_switchType == Entity.TriggerType.StayTrigger)
                {
                    foreach (CPathRenderer renderer in m_activePaths)
                    {
                        renderer.Hide();
                    }
                }
                EventBusExtensions.Dispatch(INGAME_EVENT.TRIGGER_HANDLED, d.m_entityId);
                _complete();
            }, true);
        }

        // Stopping applies the trigger navigation data and leaving applies the no-trigger data;
        // the flow-control handler above is registered before this data is applied.
        TimeLinesNavVO navVo = _params.m_event == EGridTileEvent.CREATURE_LEFT_TILE ? d.m_noTriggerTimelineNav : d.m_triggerTimelineNav;

        CSimpleSessionAccessProvider.EventController(this).ApplyTimelinesNavVO(navVo);
    }

    override protected void Start()
    {
        base.Start();

        if (Application.isPlaying)
        {
            // Drawing waits two updates through the timer manager instead of running inside Start.
            CTimerManager.Instance.AddWaitForUpdates(string.Empty, 2, (CTimerManager.STimer _t) =>
            {
                DrawPathToControlledEntities();
            });
        }
    }

    private void DrawPathToControlledEntities()
    {
        // The list is rebuilt from scratch on each call.
        m_activePaths.Clear();
        Entity entity = m_staticData as Entity;
        // Entries from both navigation sets are combined, so lines reach entities controlled on
        // press and on release alike.
        List<TimeLineGotoVO> vos = new List<TimeLineGotoVO>(entity.m_triggerTimelineNav.m_gotoDatas);
        vos.AddRange(entity.m_noTriggerTimelineNav.m_gotoDatas);

        var entityIds = CSimpleSessionAccessProvider.EventController(this).GetControlledEntities(vos);

        StringExtensions.LogDebug(entityIds);

        foreach (string entityId in entityIds)
        {
            ConcreteEntity entityB = CSimpleSessionAccessProvider.EntityController(this).GetEntity(entityId);

            CDralaviaDebug.Assert(entityB != null, "controlled entity {0} not found".ReplaceTag(entityId));

            CPathRenderer renderer = CSimpleSessionAccessProvider.UIController(this).EntityPathContainer.ConnectEntities(this, entityB);
            m_activePaths.Add(renderer);
        }
    }
}
