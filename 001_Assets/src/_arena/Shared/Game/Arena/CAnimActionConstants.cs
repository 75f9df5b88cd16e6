namespace Game.Arena {
	/// <summary>
	/// Contains animator constant actions to be used to call cached state actions like 'Hit', 'Die', etc.
	/// </summary>
	public static class CAnimActionConstants {
		/// <summary>
		/// Action names are looked up by string, so this value must match the animator's action
		/// name exactly.
		/// </summary>
		public const string ACTION_HIT = "Hit";
	}
}
