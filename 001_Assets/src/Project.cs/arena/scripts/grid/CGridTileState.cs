/*
 * Base for per-tile state objects held by a grid container; Initialize fills row, column, raw cell
 * text, container and Coord, then calls the subclass hook Initialized, so overrides can already
 * read all of them.
 */
namespace Game.Arena
{
    public abstract class CGridTileState
    {
        public SGridCoord Coord;

        protected string RawContent { get; private set; }

        public int Row { get; private set; }

        public int Column { get; private set; }

        protected CGridContainerBase Container { get; private set; }

        internal virtual void Initialize(CGridContainerBase _container,
            int _row, int _column, string _content)
        {
            Row = _row;
            Column = _column;
            RawContent = _content;

            Container = _container;

            Coord = new SGridCoord(Row, Column);

            Initialized();
        }

        /// <summary>
        /// Does nothing by default; the container's ResetStates calls it on every non-null tile
        /// before a search reuses them.
        /// </summary>
        public virtual void ResetState()
        {
        }

        protected abstract void Initialized();
    }
}
