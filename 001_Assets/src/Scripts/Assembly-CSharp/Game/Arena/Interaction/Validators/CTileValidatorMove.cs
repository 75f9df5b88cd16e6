/*
 * Tests player movement. An optional forced coordinate always passes and other tiles must be
 * walkable. The walk-through flag, true by default, is inverted into the grid query's fourth
 * argument.
 */
namespace Game.Arena
{
    public class CTileValidatorMove : CTileValidator
    {
        private bool m_allowWalkthrough;

        public SGridCoord m_forceTrue = SGridCoord.Invalid;

        /// <summary>
        /// Chains to the flag constructor first, then stores the forced coordinate.
        /// </summary>
        public CTileValidatorMove(SGridCoord m_forceTrue, bool _allowWalkThrough = true) : this(_allowWalkThrough)
        {
            this.m_forceTrue = m_forceTrue;
        }

        public CTileValidatorMove(bool _allowWalkThrough = true)
        {
            m_allowWalkthrough = _allowWalkThrough;
        }
    
        public override bool Validate(SGridCoord _coord)
        {
            if (m_forceTrue.IsValid && m_forceTrue.Equals(_coord))
            {
                return true;
            }
            return CArenaSession.Instance.GridController.IsTileWalkable(_coord.Row, _coord.Column, false, !m_allowWalkthrough);
        }
    }
}
