/*
 * Per-tile node for a path search: it carries g, h and f costs and a predecessor link, and asks
 * the grid controller for walkability at call time instead of storing it.
 */
namespace Game.Arena
{
    public static class CGridTileStatePathNodeExtensions
    {
        public static bool IsWalkableNotNull(this CGridTileStatePathNode _node)
        {
            if (_node == null)
                return false;

            return _node.IsWalkable();
        }
    }

    public class CGridTileStatePathNode : CGridTileState
    {
        public int gCost { get; set; }
        public int hCost { get; set; }
        public int fCost { get; set; }

        public CGridTileStatePathNode PrevNode { get; set; }

        protected CGridContainer<CGridTileStatePathNode> Container
        {
            get
            {
                return base.Container as CGridContainer<CGridTileStatePathNode>;
            }
        }

        public bool IsWalkable()
        {
            //poor mans way ;P
            return CArenaSession.Instance.GridController.IsTileWalkable(Row, Column, false, false, false);
        }

        protected override void Initialized()
        {
        }

        /// <summary>
        /// fCost is not kept in sync automatically; call this after changing gCost or hCost.
        /// </summary>
        internal void CalcFCost()
        {
            fCost = gCost + hCost;
        }
    }
}
