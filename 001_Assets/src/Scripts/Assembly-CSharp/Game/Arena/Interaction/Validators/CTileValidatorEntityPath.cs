/*
 * Accepts a tile exactly when the grid controller reports it as base level.
 */
namespace Game.Arena
{
    public class CTileValidatorEntityPath : CTileValidator
    {
        public override bool Validate(SGridCoord _coord)
        {
            return CArenaSession.Instance.GridController.IsTileLevelBase(_coord);
        }
    }
}
