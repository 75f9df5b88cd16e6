/*
 * Base for per-tile tests used by grid range queries. Subclasses supply Validate, may ignore
 * diagonal checks and may override the shadow test.
 */
namespace Game.Arena
{
    public abstract class CTileValidator
    {
        public abstract bool Validate(SGridCoord _coord);

        public virtual bool IgnoreDiagonalChecks
        {
            get { return false; }
        }

        /// <summary>
        /// A tile casts a shadow only if it is base level and not walkable. A base-level tile whose
        /// only entity has PreventRangeShadow never casts one.
        /// </summary>
        public virtual bool CastsShadow(SGridCoord _coord)
        {
            CGridController gridController = CArenaSession.Instance.GridController;

            if (!gridController.IsTileLevelBase(_coord, true))
            {
                return false;
            }

            if (gridController.GetEntityCount(_coord) == 1 &&
                gridController.HasEntityWithProperty(
                    _coord,
                    global::Data.Arena.EEntityProperty.PreventRangeShadow))
            {
                return false;
            }

            return !gridController.IsTileWalkable(_coord.Row, _coord.Column);
        }
    }
}
