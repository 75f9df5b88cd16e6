namespace Game.Arena
{
    /// <summary>
    /// The possible actions the AI may utilize.
    /// </summary>
    public enum EAIAction
    {
		/// <summary>
		/// Finish the current turn and let the next unit proceed.
		/// </summary>
        FINISH_TURN,
		/// <summary>
		/// Attack the current target with a basic attacked.
		/// </summary>
		BASE_ATTACK,
		/// <summary>
		/// Perform the special attack on current target.
		/// </summary>
		USE_SPECIAL,
		/// <summary>
		/// Move to a position to attack a target on the next turn with a <see cref="BASE_ATTACK"/>.
		/// </summary>
		MOVE_TO_BASE_ATTACK_POS,
		/// <summary>
		/// Move to a position to attack a target on the next turn with a <see cref="USE_SPECIAL"/>.
		/// </summary>
		MOVE_TO_SPECIAL_ATTACK_POS,
        /// <summary>
        /// COUNT is 5, the number of actions; keep it last so it stays the count.
        /// </summary>
        COUNT
    }
}
