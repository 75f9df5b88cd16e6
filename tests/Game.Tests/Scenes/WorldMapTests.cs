using Game;
using Game.Worldmap;
using UnityEngine;
using Xunit;

public class WorldMapTests
{
	[Fact]
	public void Probe()
	{
		System.Console.SetError(System.Console.Out);
		SceneKit.Boot(30);
		WorldMapScene.Register();
		CLogicStarter.LoadWorldMapScene(new CWorldMapLogicParams() { InitialPhase = EWorldMapPhase.INTRO }, null);
		EnginePlayer.RunFrames(200);
		CWorldMapLogic logic = CLogicManager.Instance.GetLogic<CWorldMapLogic>();
		System.Console.WriteLine("PHASE " + logic.Phase + " loaded " + logic.LoadFinished);
		Assert.Empty(SceneKit.Errors);
	}
}
