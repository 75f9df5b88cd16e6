using Game.Worldmap;

namespace Game
{
    public class CheatActionWorldmapTestOutro : CheatActionMeta
    {
        /// <summary>
        /// Needs a CVisWorldMapController in the scene. NumStarsBeforeCompletion stays 0, so the
        /// location counts as newly completed.
        /// </summary>
        public override void Invoke()
        {
            // the current location newly completed: the world map goes on with its outro
            CLogicStarter.LoadWorldMapScene(new CWorldMapLogicParams()
            {
                InitialPhase = EWorldMapPhase.INGAME,
                LastCompletedLocationId = UnityEngine.Object.FindObjectOfType<CVisWorldMapController>().CurrentLocation.LocationId
            }, CLogicManager.Instance.GetLogic<CWorldMapLogic>());
        }
    }
}
