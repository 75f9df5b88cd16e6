/*
 * Button for one behaviour mode; its interactable state follows the mode's CanBeUsed. It refreshes
 * when the mode reports an action done and on player-consumed-action or interaction-mode-done bus
 * events. Subclasses extend SetActivatable and UpdateState.
 */
using System;
using Game;
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;
public class CUIActionSelectionEntry : CEventBusComponent
{
    [SerializeField]
    private Button m_button;

    protected CBehaviourMode m_dataProvider;

    protected virtual void SetActivatable(bool _activatable)
    {
        this.m_button.interactable = _activatable;
    }

    public void SetDataProvider(CBehaviourMode _mode)
    {
        // Re-subscribes only when the mode changes, so calling again with the same mode adds no
        // duplicate handler. _mode must be non-null unless no mode was bound before.
        if (!object.ReferenceEquals(this.m_dataProvider, _mode))
        {
            if (this.m_dataProvider != null)
            {
                this.m_dataProvider.OnModeActionDone -= new Action(this.OnModeActionDone);
            }
            _mode.OnModeActionDone += new Action(this.OnModeActionDone);
        }
        this.m_dataProvider = _mode;
        this.UpdateState(true);
    }

    private void OnModeActionDone()
    {
        this.UpdateState(false);
    }

    protected virtual void UpdateState(bool _initial = false)
    {
        if (this.m_dataProvider == null)
        {
            return;
        }
        this.SetActivatable(this.m_dataProvider.CanBeUsed);
    }

    public override INGAME_EVENT GetEventsOfInterest()
    {
        return INGAME_EVENT.PLAYER_CONSUMED_ACTION | INGAME_EVENT.INTERACTION_MODE_DONE;
    }

    public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
    {
        this.UpdateState(false);
    }
}
