namespace Game.Arena
{
    /// <summary>
    /// Defines either of two modifier sources that were applied to a unit.
    /// </summary>
    public enum EModifierSource
    {
        /// <summary>
        /// Modifier applied by mini
        /// </summary>
        MINI,
        /// <summary>
        /// Modifier applied by special attack.
        /// </summary>
        SPECIAL_ATTACK,
        /// <summary>
        /// Values are sequential from MINI = 0, so BLOCK_ALL_MODIFIERS is 2.
        /// </summary>
        BLOCK_ALL_MODIFIERS
    }
}
