/*
 * Tests faker placement. It keeps diagonal checks and accepts walkable tiles; the constructor flag
 * is inverted before being passed as the fourth walkability argument.
 */
namespace Game.Arena
{
    public class CTileValidatorFakerPlacement : CTileValidator
    {
        private bool m_allowWalkthrough;

        public override bool IgnoreDiagonalChecks
        {
            get { return false; }
        }

        public CTileValidatorFakerPlacement(bool _allowWalkThrough)
        {
            m_allowWalkthrough = _allowWalkThrough;
        }

        public override bool Validate(SGridCoord _coord)
        {
            return CArenaSession.Instance.GridController.IsTileWalkable(_coord.Row, _coord.Column, false, !m_allowWalkthrough);
        }
    }
}
