/*
 * Marks a tile as part of a trap area when its raw cell text is non-empty.
 */
namespace Game.Arena
{
    public class CGridTileStateTrapArea : CGridTileState
    {
        public bool IsTrapArea { get; private set; }

        protected override void Initialized()
        {
            IsTrapArea = RawContent.NotNullOrEmpty();
        }
    }
}
