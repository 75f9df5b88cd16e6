/*
 * Walk-through test for the faker action. A tile holding any entity with the PreventFaker property
 * always passes, and other tiles pass when the grid reports them walk-through for the given AI
 * flag.
 */
namespace Game.Arena
{
    public class CTileValidatorMoveThroughFaker : CTileValidator
    {
        private readonly bool m_byAi;

        public CTileValidatorMoveThroughFaker(bool _byAi)
        {
            m_byAi = _byAi;
        }

        public override bool Validate(SGridCoord _coord)
        {
            bool preventFaker = CArenaSession.Instance.GridController.HasEntityWithProperty(
                _coord,
                global::Data.Arena.EEntityProperty.PreventFaker);
            if (preventFaker)
            {
                return true;
            }
            return CArenaSession.Instance.GridController.IsWalkThroughTile(_coord.Row, _coord.Column, m_byAi);
        }
    }
}
