using Game.Worldmap;

namespace Game
{
	public class CheatActionWorldmapTestNextLocation : CheatActionMeta
	{
		public override void Invoke()
		{
		}
	}
}
