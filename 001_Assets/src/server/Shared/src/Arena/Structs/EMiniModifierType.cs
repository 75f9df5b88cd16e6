namespace Game.Data {
	/// <summary>
	/// Defines all the <see cref="ESpecialAttackType"/> types that may be applied instantly.
	/// </summary>
	public enum EMiniModifierType {
		/// <summary>
		/// NONE is -1, so ATTACK_INSTANT is 0 and MAX counts the real types (6).
		/// </summary>
		NONE = -1,
		ATTACK_INSTANT,
		HEAL_INSTANT,
		ATTACK_BOOST,
		SHIELD_BOOST,
		MOVE_BOOST,
		ATTACK_REDUCE,
		MAX
	}

	/// <summary>
	/// The target a mini might be applied on.
	/// </summary>
	public enum EMiniTargetType {
		UNIT_ENEMY,
		UNIT_OWN
	}
}
