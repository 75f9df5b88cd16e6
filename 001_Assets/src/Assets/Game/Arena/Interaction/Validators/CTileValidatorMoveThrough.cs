/*
 * Accepts a tile exactly when the grid controller reports it as a walk-through tile.
 */
namespace Game.Arena
{
    public class CTileValidatorMoveThrough : CTileValidator
    {
        public override bool Validate(SGridCoord _coord)
        {
            return CArenaSession.Instance.GridController.IsWalkThroughTile(_coord.Row, _coord.Column);
        }
    }
}
