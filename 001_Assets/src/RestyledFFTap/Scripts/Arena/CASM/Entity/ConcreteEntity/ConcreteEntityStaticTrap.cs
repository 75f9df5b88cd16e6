/*
 * Floor-level trap that reacts to a DoTrigger message: it plays its trigger animation, announces
 * the trigger on the event bus and damages any unit standing on its own tile. Any other message
 * goes to the base class, and data-driven state changes are ignored.
 */
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using Game;
using Game.Arena;
using UnityEngine;

using System;

/// <summary>
/// Handles traps like spikes.
/// </summary>
public class ConcreteEntityStaticTrap : ConcreteEntity, ISimpleSessionAccess
{
    public Animator m_animator;

    /// <summary>
    /// Zero height and an always-walkable target let units path straight onto the trap.
    /// </summary>
    public override float GetMaxHeight()
    {
        return 0f;
    }

    public override bool IsWalkableTarget(bool _byAI)
    {
        return true;
    }

    void OnStateChangeCompleted(Action _onStateChanged = null)
    {
        _onStateChanged.InvokeIfNotNull();
    }

    protected override void ProcessMessageInternal(EntityMessageType _messageType, Action _callBack)
    {
        if (_messageType == EntityMessageType.DoTrigger)
        {
            m_animator.SetTrigger("Trigger");
            EventBusExtensions.Dispatch(Game.INGAME_EVENT.SPIKE_TRIGGERED);

            // Only a unit on the trap's own grid position is hit. The callback then waits for the
            // damage action to finish, while an empty tile still delays the callback by 1.5
            // seconds.
            ConcreteEntityUnit unit = CSimpleSessionAccessProvider.GridController(this).GetEntityOfType<ConcreteEntityUnit>(GridPos);

            if (unit)
            {
                // The damage amount is read from static data on each trigger.
                int damage = CStaticDataManager.Instance.GetInt("StaticTrapDamage");
                CSimpleSessionAccessProvider.ActionController(this).RequestDamageUnitAction(unit, damage, null).Process(_callBack);
            }
            else
            {
                _callBack.InvokeDelayed(1.5f);
            }

        } else
        {
            base.ProcessMessageInternal(_messageType, _callBack);
        }
    }

    protected override void HandleStateChange(Data.Arena.EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
    {
    }
}
