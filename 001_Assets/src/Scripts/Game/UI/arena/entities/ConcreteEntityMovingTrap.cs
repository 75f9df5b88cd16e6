/*
 * Moves trap entities one tile at a time during the environment phase. Each move takes three
 * calls: GetNextRandomMoveTarget picks a random free neighbouring trap-area tile,
 * PrepareMovementTo reserves it, and MoveToPreparedTarget moves there. s_preparedTargets is shared
 * by all traps, so two traps cannot reserve the same tile until ResetPreparedMovements clears it.
 */
using System;
using System.Collections.Generic;
using Data.Arena;
using Game.Arena;
using UnityEngine;
using Game;

public class ConcreteEntityMovingTrap : ConcreteEntityPathMover, ISimpleSessionAccess
{
	static List<SGridCoord> s_preparedTargets = new List<SGridCoord>();

	
	[SerializeField] private CThemedAssetVisibilitySwitch m_assetMap;

	/// <summary>
	/// Set by PrepareMovementTo and read by MoveToPreparedTarget.
	/// </summary>
	private SGridCoord m_nextMoveTarget;

	/// <summary>
	/// Scratch list reused and cleared on each call to GetNextRandomMoveTarget.
	/// </summary>
	static List<SGridCoord> s_coordsTmp = new List<SGridCoord>(8);

	
	public static void ResetPreparedMovements()
	{
		s_preparedTargets.Clear();
	}
	
	
	public ConcreteEntityMovingTrap()
	{
		SetProperty(EEntityProperty.EnvironmentPhaseEntity, true);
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
		get { return false; }
	}

	public void MoveToPreparedTarget(Action _callBack)
	{
		MoveToTileStraight(m_nextMoveTarget, _callBack, 2f);
	}

	public void PrepareMovementTo(SGridCoord _moveTarget)
	{	
		m_nextMoveTarget = _moveTarget;
		s_preparedTargets.Add(_moveTarget);
	}

	public SGridCoord GetNextRandomMoveTarget()
	{
		s_coordsTmp.Clear();
		for (int i = (int)EDirection.Top; i < (int)EDirection.Max; i++)//use first/last as exclusive!
		{
			SGridCoord targeted = GridPos.GetNeighbourByDirection((EDirection) i);

			// A neighbour qualifies only if it is inside the grid, not yet reserved by any trap,
			// free of other environment-phase entities, and marked as trap area.
			if (ArenaGridHelper.IsGridPosInBounds(targeted) 
				&& !s_preparedTargets.Contains(targeted)
				&& !CSimpleSessionAccessProvider.GridController(this).HasEntityWithProperty(targeted, EEntityProperty.EnvironmentPhaseEntity)
				&& CSimpleSessionAccessProvider.GridController(this).IsTrapArea(targeted))
				
			{
				s_coordsTmp.Add(targeted);
			}
		}

		return s_coordsTmp.GetRandom();
	}

	protected override void Start()
	{
		base.Start();
	}

    private void OnStateChangeCompleted(Action _onStateChanged = null)
    {
        _onStateChanged.InvokeIfNotNull();
    }

	protected override void HandleStateChange(EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
	{
		//no visual change for now
	}
}
