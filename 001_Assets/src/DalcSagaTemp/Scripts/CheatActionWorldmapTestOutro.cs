using Game.Worldmap;

namespace Game
{
    public class CheatActionWorldmapTestOutro : CheatActionMeta
    {
        public override void Invoke()
        {
        }
    }
}
