using Data.Arena;
using UnityEngine;
using Assets.GameScripts.Helpers.ExtensionMethods;
using System;
using Game;
using Game.Arena;

public class ConcreteEntityGate : ConcreteEntity, ISimpleSessionAccess
{
	[SerializeField] private Animator m_animator;

	/// <summary>
	/// Set at construction, so it holds before Awake or Start run.
	/// </summary>
	public ConcreteEntityGate()
	{
		SetProperty(EEntityProperty.TryPreventAIBeside, true);
	}

	public override bool IsWalkable
	{
		get
		{
			// Walkable only while the gate is open.
			return (m_staticData as GateEntity).m_open;
		}
	}

	public override bool IsWalkableTarget(bool _byAi)
	{
		return false;
	}

	protected override void HandleStateChange(EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
	{
		var gateState = m_staticData as GateEntity;
		var nextData = _newData as GateEntity;

		if (Application.isPlaying)
		{
			//skip processing when no change occured
			if (!_instant && gateState.m_open == nextData.m_open)
			{
				_onStateChanged.InvokeIfNotNull();
				return;
			}

			//trigger the appropriate animation
			string triggeredAction = nextData.m_open ? "GateOpen" : "GateClose";
			m_animator.SetBoolWithCallback("Open", nextData.m_open, triggeredAction, () =>
			{
				//if the gate was closed during gameplay, all creatures that got trapped need to be dispatched
				if (!_instant && !nextData.m_open)
				{
					INGAME_EVENT.GATE_CLOSED.Dispatch();
				}
				RecalculateHeight();
				_onStateChanged.InvokeIfNotNull();
			}, 0f);
		}
	}
}
