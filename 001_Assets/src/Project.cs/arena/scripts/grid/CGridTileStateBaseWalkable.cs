/*
 * Derives three flags from a base-layer cell's raw text once, at initialization: an exact match of
 * WALKABLE_BASE makes the tile walkable, any non-empty text makes it part of the base, and
 * "baseBlock" makes it statically blocked.
 */
namespace Game.Arena
{
    public class CGridTileStateBaseWalkable : CGridTileState
    {
        const string WALKABLE_BASE = "base1";

        public bool Walkable { get; private set; }

        public bool PartOfBase { get; private set; }

        public bool StaticBlocked { get; private set; }

        protected override void Initialized()
        {
            Walkable = RawContent.Equals(WALKABLE_BASE);
            PartOfBase = Walkable || RawContent.NotNullOrEmpty();
            StaticBlocked = RawContent.Equals("baseBlock");
        }
    }
}
