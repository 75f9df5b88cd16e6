/*
 * Per-tile node for CRangeFinder: Range holds the step distance from the search start, with -1
 * meaning not reached yet, and walkability is read live from the grid controller. The extension
 * treats a null node, such as an off-grid neighbour, as not walkable.
 */
namespace Game.Arena
{
    public static class CGridTileStateRangeNodeExtensions
    {
        public static bool IsWalkableNotNull(this CGridTileStateRangeNode _node)
        {
            if (_node == null)
                return false;

            return _node.IsWalkable();
        }
    }

    public class CGridTileStateRangeNode : CGridTileState
    {
        public int Range { get; set; }

        public bool IsWalkable()
        {
            //poor mans way ;P
            return CArenaSession.Instance.GridController.IsTileWalkable(Row, Column, false, false, false);
        }

        protected CGridContainer<CGridTileStateRangeNode> Container
        {
            get {
                return base.Container as CGridContainer<CGridTileStateRangeNode>;
            }
        }

        protected override void Initialized()
        {
            Range = -1;
        }

        public override void ResetState()
        {
            base.ResetState();

            Range = -1;
        }
    }
}
