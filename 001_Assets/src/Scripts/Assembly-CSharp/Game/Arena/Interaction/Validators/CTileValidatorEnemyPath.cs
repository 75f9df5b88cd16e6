/*
 * Path test with the same three-step rule as the attack validator: enemy unit first, then a
 * player-destructible entity when enabled, then walkability when enabled. Unlike that validator,
 * it keeps diagonal checks.
 */
namespace Game.Arena
{
    public class CTileValidatorEnemyPath : CTileValidator
    {
        private bool m_validateWalkableTileToTrue;
        private bool m_validateDestructableEntitiesToTrue;

        public override bool IgnoreDiagonalChecks
        {
            get { return false; }
        }

        public CTileValidatorEnemyPath(
            bool _validateWalkableTileToTrue,
            bool _validateDestructableEntitiesToTrue)
        {
            m_validateWalkableTileToTrue = _validateWalkableTileToTrue;
            m_validateDestructableEntitiesToTrue = _validateDestructableEntitiesToTrue;
        }

        /// <summary>
        /// The first passing check returns true. With both flags false only tiles holding an enemy
        /// unit pass, so an empty walkable tile returns false.
        /// </summary>
        public override bool Validate(SGridCoord _coord)
        {
            if (CSessionDataProviderAttack.GetEnemyUnitOnPosition(CArenaSession.Instance, _coord) != null)
            {
                return true;
            }

            if (m_validateDestructableEntitiesToTrue && CArenaSession.Instance.GridController.HasEntityWithProperty(_coord, global::Data.Arena.EEntityProperty.DestructableByPlayer))
            {
                return true;
            }

            if (m_validateWalkableTileToTrue && CArenaSession.Instance.GridController.IsTileWalkable(_coord.Row, _coord.Column))
            {
                return true;
            }

            return false;
        }
    }
}
