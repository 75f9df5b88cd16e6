/*
 * Accepts every coordinate and opts out of diagonal checks. Either constructor may be used, and
 * Validate gives true in both cases.
 */
namespace Game.Arena
{
    public class CTileValidatorNoResistance : CTileValidator
    {
        public override bool IgnoreDiagonalChecks
        {
            get { return true; }
        }

        public SGridCoord m_forceTrue = SGridCoord.Invalid;

        public CTileValidatorNoResistance(SGridCoord m_forceTrue)
        {
            this.m_forceTrue = m_forceTrue;
        }

        public CTileValidatorNoResistance()
        {
        
        }

        public override bool Validate(SGridCoord _coord)
        {
            return true;
        }
    }
}
