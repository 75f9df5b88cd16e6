using Game.Worldmap;

namespace Game
{
	public class CheatActionWorldmapTestNextLocation : CheatActionMeta
	{
		public override void Invoke()
		{
			// the location before the current one newly completed, as the arena's end reports a won location
			CVisWorldLocation current = UnityEngine.Object.FindObjectOfType<CVisWorldMapController>().CurrentLocation;
			// At sequence index 3, sequence[2] is reported. At index 0 there is no earlier
			// location, so -1 is passed.
			var sequence = CStaticDataManager.Instance.GetWorldLocationSequence(CZaltetixPlayerDataManager.Instance.PlayerFaction).Sequence;
			CLogicStarter.LoadWorldMapScene(new CWorldMapLogicParams()
			{
				InitialPhase = EWorldMapPhase.INGAME,
				LastCompletedLocationId = current.SequenceIdx > 0 ? sequence[current.SequenceIdx - 1] : -1
			}, CLogicManager.Instance.GetLogic<CWorldMapLogic>());
		}
	}
}
