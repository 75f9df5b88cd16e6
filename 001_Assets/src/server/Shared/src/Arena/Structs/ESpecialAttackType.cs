namespace Game.Data {
	/// <summary>
	/// Defines all the possible special attack types that have to be handled.
	/// </summary>
	public enum ESpecialAttackType {
		/// <summary>
		/// Implicit values start at BURN = 0; reordering changes any stored or cast ints.
		/// </summary>
		BURN,
		POISON,
		FREEZE,
		FOSSILIZE,
		ENERGY_TRANSFER,
		SHIELD,
		CREATE_FAKER,
		COMBAT_MODE
	};
}
