/*
 * Finds AI attack spots. It ignores diagonal checks and accepts a tile exactly when the grid
 * reports it walkable with the flags false, true, true.
 */
namespace Game.Arena
{
    public class CTileValidatorAttackSpotCandidateAI : CTileValidator
    {
        public override bool IgnoreDiagonalChecks
        {
            get { return true; }
        }

        public override bool Validate(SGridCoord _coord)
        {
            CGridController gridController = CArenaSession.Instance.GridController;
            if (!CArenaSession.Instance.GridController.IsTileWalkable(_coord.Row, _coord.Column, false, true, true))
            {
                return false;
            }

            return true;
        }
    }
}
