/*
 * Accepts a tile for placement only when the grid reports it walkable with the extra true flag and
 * every entity standing on it is itself walkable. Diagonal checks are skipped.
 */
using System.Collections.Generic;

namespace Game.Arena
{
    public class CTileValidatorMiniPlacement : CTileValidator
    {
        public override bool IgnoreDiagonalChecks
        {
            get { return true; }
        }

        public override bool Validate(SGridCoord _coord)
        {
            CArenaSession session = CArenaSession.Instance;
            if (!session.GridController.IsTileWalkable(_coord.Row, _coord.Column, true))
            {
                return false;
            }

            List<string> entityIds = session.GridController.GetEntityIds(_coord, false);
            // An empty entity list passes, and a single non-walkable entity rejects the tile.
            for (int i = 0; i < entityIds.Count; i++)
            {
                if (!session.EntityController.GetEntity(entityIds[i]).IsWalkable)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
