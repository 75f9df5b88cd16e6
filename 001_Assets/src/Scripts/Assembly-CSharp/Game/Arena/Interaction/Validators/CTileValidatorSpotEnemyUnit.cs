/*
 * Spotting test that accepts only tiles holding a unit owned by the given enemy player id. It
 * never reports a shadow for any coordinate.
 */
namespace Game.Arena
{
    public class CTileValidatorSpotEnemyUnit : CTileValidator
    {
        private readonly int m_enemyPlayerId;

        public CTileValidatorSpotEnemyUnit(int _enemyPlayerId)
        {
            m_enemyPlayerId = _enemyPlayerId;
        }

        public override bool CastsShadow(SGridCoord _coord)
        {
            return false;
        }

        public override bool Validate(SGridCoord _coord)
        {
            ConcreteEntityUnit unit = CArenaSession.Instance.GridController.GetEntityOfType<ConcreteEntityUnit>(_coord);
            // A unit with any other OwnerId fails.
            if (unit != null && unit.OwnerId == m_enemyPlayerId)
            {
                return true;
            }

            return false;
        }
    }
}
