namespace Game.Arena
{
    public static class SGridCoordExtensions
    {
        /// the coord itself when it lies on the arena grid, else SGridCoord.Invalid
        public static SGridCoord Normalize(this SGridCoord _coord)
        {
            return ArenaGridHelper.GetNormalizedGridPos(_coord);
        }
    }
}
