/*
 * Adds AI bookkeeping to a unit. It tracks which AI actions the unit has run, whether its special
 * has been used, and whether anyone was in its spot range, and it reads its spot range and hit
 * point overrides from the AI unit data. OnAiProcessingBegins and OnAiProcessingEnds toggle
 * PreventRangeShadow around its processing. A cheat can override its step range.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using DG.Tweening;
using Rewired;
using static Game.CTypes;

public class ConcreteEntityAIUnit : ConcreteEntityUnit
{
	/// <summary>
	/// Each action is stored at most once until ResetAiStates clears the set.
	/// </summary>
	private HashSet<Game.Arena.EAIAction> m_executedActions = new HashSet<Game.Arena.EAIAction>();

	public bool WasAnyoneInMySpotRange
	{
		get;

		set;
	}

	public bool SpecialUsed
	{
		get;

		set;
	}


	public void OnAiProcessingBegins()
	{
		SetProperty(EEntityProperty.PreventRangeShadow, true);
	}

	public void OnAiProcessingEnds()
	{
		SetProperty(EEntityProperty.PreventRangeShadow, false);
	}

	public void SetActionExecuted(Game.Arena.EAIAction _action)
	{
		m_executedActions.Add(_action);

		// Also marks the special as used; ResetAiStates does not reset SpecialUsed, so this lasts
		// beyond that reset.
		if (_action == Game.Arena.EAIAction.USE_SPECIAL)
		{
			SpecialUsed = true;
		}
	}

	public bool IsActionExecuted(Game.Arena.EAIAction _action)
	{
		return m_executedActions.Contains(_action);
	}

	public void ResetAiStates()
	{
		m_executedActions.Clear();
	}

	/// <summary>
	/// UseGlobal reads the SpotRadius integer from static data, Override uses the unit's own
	/// m_spotRange, and Deactivate returns -1; any other setting throws.
	/// </summary>
	public int EnemySpotRange
	{
		get
		{
			var unitData = (m_staticData as AIUnitEntity);

			switch (unitData.m_spotRangeBehaviour)
			{
				case ESpotRangeBehaviour.UseGlobal:
				{
					return Game.CStaticDataManager.Instance.GetInt("SpotRadius");
				}

				case ESpotRangeBehaviour.Override:
				{
					return unitData.m_spotRange;
				}

				case ESpotRangeBehaviour.Deactivate:
				{
					return -1;
				}

				default:
				{
					throw new NotImplementedException();
				}
			}
		}
	}

	public AIUnitEntity Data
	{
		get { return m_staticData as AIUnitEntity; }
	}

	public override Game.CTypes.EUnitType UnitType
	{
		get
		{
			return (m_staticData as AIUnitEntity).m_unitType;
		}
	}

	public override int MaxHp
	{
		get
		{
			// An override of 0 or less falls back to the base value, so m_hp 5 gives 5 and m_hp 0
			// gives base.MaxHp.
			int hpOverride = (m_staticData as AIUnitEntity).m_hp;

			if (hpOverride > 0)
			{
				return hpOverride;
			}

			return base.MaxHp;
		}
	}

	public bool CanUseSpecial
	{
		get
		{
			if (Data.m_aiBehaviour.HasFlag(EAIBehaviour.PreventSpecial))
			{
				return false;
			}

			return true;
		}
	}

	public bool IsSpecialForced
	{
		get
		{
			// Forced only while the special is unused and ForceInitialSpecial is set; after
			// SetActionExecuted(USE_SPECIAL) this stays false.
			if (!SpecialUsed && Data.m_aiBehaviour.HasFlag(EAIBehaviour.ForceInitialSpecial))
			{
				return true;
			}

			return false;
		}
	}

	public override int GetStepRange()
	{
		// While the OVERRIDE_STEP_RANGE cheat is active, the cheat's player step range value
		// replaces the normal range.
		return Game.CheatExtensions.IsActive(Game.CHEATS.OVERRIDE_STEP_RANGE) ?
			   Game.CheatManager.Instance.m_activeCheats.m_overridePlayerStepRange :
			   base.GetStepRange();
	}
}
