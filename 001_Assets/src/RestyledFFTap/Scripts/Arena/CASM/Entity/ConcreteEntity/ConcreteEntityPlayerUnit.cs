/*
 * Player-controlled arena unit. Its type is set from outside through SetUnitType and reported
 * through UnitType, and a cheat can replace its step range.
 */
using Game;
using UnityEngine;
using Game.Sound;
using Game.Arena;
using static Game.CTypes;
using UnityEngine.Video;
using System;
using Assets.LevelManager.EditorSharedClasses;

using Data.Arena;


public class ConcreteEntityPlayerUnit : ConcreteEntityUnit
{
    private Game.CTypes.EUnitType m_unitType;

    public void SetUnitType(Game.CTypes.EUnitType _type)
    {
        m_unitType = _type;
    }

    // Data
    public override EUnitType UnitType
	{
		get
		{
            return m_unitType;
		}
	}

    // Override
    public override int GetStepRange()
    {
        // While the step-range cheat is active, its configured player value replaces the base
        // calculation entirely.
        if (CHEATS.OVERRIDE_STEP_RANGE.IsActive())
            return CheatManager.Instance.m_activeCheats.m_overridePlayerStepRange;

        return base.GetStepRange();
    }

    // Requests
    public override void ProcessGameAction(ERequestedGameAction _action, Action<ERequestedGameActionResults> _callBack, SGameActionPayload _payload = new SGameActionPayload())
	{
		base.ProcessGameAction(_action, _callBack, _payload);
	}
}
