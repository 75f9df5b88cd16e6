/*
 * Bridge tile that units can walk on only while its static data marks it active. It fades its
 * material between an active and an inactive look when its state changes. At construction it gets
 * flags that affect AI placement beside it and range shadows, and it is never a walking target
 * itself.
 */
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using DG.Tweening;
using Game;
using Game.Arena;
using UnityEngine;
using ArenaBridge = Data.Arena.SwitchableBridgeEntity;

using System;

public class ConcreteEntitySwitchableBridge : ConcreteEntity, ISimpleSessionAccess
{
    private Animator m_animator;

    public ConcreteEntitySwitchableBridge()
    {
        // Both flags are combined into one mask and set to true in a single call.
        SetProperty(EEntityProperty.TryPreventAIBeside | EEntityProperty.PreventRangeShadow, true);
    }

    public override float GetMaxHeight()
    {
        return 0f;
    }

    public override bool IsWalkableTarget(bool _byAI)
    {
        return false;
    }

    public override bool IsWalkable
    {
        get
        {
            // Casts the static data to the bridge type, so this entity needs bridge data for the
            // cast to work.
            return (m_staticData as ArenaBridge).m_active;
        }
    }

    override protected void Start()
    {
        base.Start();
    }

    void OnStateChangeCompleted(System.Action _onStateChanged = null)
    {
        _onStateChanged.InvokeIfNotNull();
    }

    /// <summary>
    /// Maps a layout value to an animator state name and returns an empty string for any other
    /// value.
    /// </summary>
    string DestructionToAnimationState(int _state)
    {
        switch ((EStageLayout)_state)
        {
            case EStageLayout.Destroyed:
                return "Destroyed";
            case EStageLayout.Damaged:
                return "Damaged";
            case EStageLayout.Intact:
                return "Intact";
        }

        return string.Empty;
    }

    protected override void HandleStateChange(Data.Arena.EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
    {
        ArenaBridge newData = (_newData as ArenaBridge);

        // Outside play mode nothing changes and the state-change callback is not called.
        if (Application.isPlaying)
        {
            // The first shader value tweens over 1.5 seconds, to 1 when active or 0.1 when
            // inactive, and the callback waits for that tween. The second value is set at once.
            m_renderer.material.DOFloat(newData.m_active ? 1f : 0.1f, "Vector1_62DDED0B", 1.5f).OnComplete(()=> 
            {
                OnStateChangeCompleted(_onStateChanged);
            });

            m_renderer.material.SetFloat("Vector1_F112F376", newData.m_active ? 4.54f : 0.45f);
        }
    }
}
