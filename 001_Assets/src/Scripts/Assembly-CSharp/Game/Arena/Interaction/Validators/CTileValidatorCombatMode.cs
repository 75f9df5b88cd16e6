/*
 * Accepts every tile unconditionally and opts out of diagonal checks. Validate reads no session
 * state.
 */
namespace Game.Arena
{
    public class CTileValidatorCombatMode : CTileValidator
    {
        public override bool IgnoreDiagonalChecks
        {
            get { return true; }
        }

        public override bool Validate(SGridCoord _coord)
        {
            return true;
        }
    }
}
