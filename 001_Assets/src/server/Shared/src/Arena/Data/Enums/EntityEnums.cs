using System;

namespace Data.Arena
{
	/// <summary>
	/// The distinguishable types of entities in the arena.
	/// </summary>
	public enum EntityType
	{
		/// <summary>
		/// None is 0, the default for an unassigned entity type.
		/// </summary>
		None,
		PlayerUnit,
		AIUnit,
		Gate,
		Trigger,
		FakerUnit,
		BreakableWall,
		BreakableBridge,
		SwitchableBridge,
		MovingTrap,
		StaticTrap
	}

	/// <summary>
	/// Ordinals run Destroyed 0, Damaged 1, Intact 2, from most to least damaged.
	/// </summary>
	public enum EStageLayout { Destroyed, Damaged, Intact }

	/// <summary>
	/// Property flags for entities. Use these to decide upon a certain entity's behavior.
	/// </summary>
	[Flags]
	public enum EEntityProperty
	{
		None = 0,
		/// <summary>
		/// Defines whether the player can destroy the entity instance.
		/// </summary>
		DestructableByPlayer = 1,
		/// <summary>
		/// Properties combine, e.g. DestructableByPlayer | PreventFaker = 3.
		/// </summary>
		PreventFaker = 2,
		/// <summary>
		/// Only relevant if target entity is kept in game during environment phase.
		/// To be 'kept in game' the entity must have property 'EnvironmentPhaseEntity' set also.
		/// </summary>
		EnvironmentPhaseEntity = 4,
		/// <summary>
		/// Disable special attack range for all AI entities nearby.
		/// </summary>
		TryPreventAIBeside = 8,
		/// <summary>
		/// Target creature cannot be targeted by ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE.
		/// </summary>
		PreventRangeShadow = 16,
	}
}
