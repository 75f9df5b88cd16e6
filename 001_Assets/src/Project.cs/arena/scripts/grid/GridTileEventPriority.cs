namespace Game.Arena
{
    /// <summary>
    /// Priorities of GridTileEventListener: listeners are processed in ascending order (default 0).
    /// </summary>
    public static class GridTileEventPriority
    {
        public const int HIGH = -1;
    }
}
