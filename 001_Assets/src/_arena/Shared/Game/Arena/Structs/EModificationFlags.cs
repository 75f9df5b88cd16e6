/*
 * Bit flags for unit status modifications. Each flag is a distinct power of two, so several can be
 * combined in one value. Separate enums list the damage-over-time kinds and the paralysis kinds.
 */
using System;

namespace Game.Arena {
	[Flags]
	public enum EModificationFlags {
		NONE						= 0,
		FOSSILIZED					= 1 << 0,
		SHIELDED					= 1 << 1,
		BURNING						= 1 << 2,
		COMBAT_MODE					= 1 << 3,
		HEAL						= 1 << 4,
		FROZEN						= 1 << 5,
		POISONED					= 1 << 6,
		ATTACK_BOOST				= 1 << 7,
		MOVE_BOOST					= 1 << 8,
		ATTACK_REDUCE				= 1 << 9,
		FAKER_ACTIVE				= 1 << 10
	}

	public enum EDOTType {
		Burn,
		Poison,
	}

	public enum EParalysisType {
		Fossilized,
		Frozen
	}
}
