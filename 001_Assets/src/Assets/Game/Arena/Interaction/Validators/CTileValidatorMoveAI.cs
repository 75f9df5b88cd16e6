/*
 * Tests AI movement. A forced coordinate always passes, tiles holding a unit can optionally pass,
 * and every other tile falls back to the grid's walkability test with the flags false, false,
 * true.
 */
namespace Game.Arena
{
    public class CTileValidatorMoveAI : CTileValidator
    {
        public bool m_validateUnitsToTrue;
        public SGridCoord m_forceTrue = SGridCoord.Invalid;

        /// <summary>
        /// Leaves m_validateUnitsToTrue false, so only the forced coordinate skips the walkability
        /// test.
        /// </summary>
        public CTileValidatorMoveAI(SGridCoord m_forceTrue)
        {
            this.m_forceTrue = m_forceTrue;
        }

        /// <summary>
        /// Leaves m_forceTrue at Invalid, so the forced-coordinate shortcut never fires.
        /// </summary>
        public CTileValidatorMoveAI(bool _validateUnitsToTrue)
        {
            m_validateUnitsToTrue = _validateUnitsToTrue;
        }

        public override bool Validate(SGridCoord _coord)
        {
            if (m_forceTrue.IsValid && m_forceTrue.Equals(_coord))
            {
                return true;
            }

            var gridController = CArenaSession.Instance.GridController;

            if (m_validateUnitsToTrue)
            {
                ConcreteEntityUnit unit = gridController.GetEntityOfType<ConcreteEntityUnit>(_coord);
                if (unit)
                {
                    return true;
                }
            }

            return gridController.IsTileWalkable(_coord.Row, _coord.Column, false, false, true);
        }
    }
}
