using System.Linq;
using Game;
using Game.Data;
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreatureUnlockTests : ArenaTest
{
	static string Text(string _name) { return GameObject.Find(_name).GetComponent<TextAssignerDRALAVIA>().Text; }

	[Fact]
	public void CreatureUnlockCheatShowsTheRewardArenaWithTheCreatureAndItsProfileCard()
	{
		ArenaScene.Boot();
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition();
		CZaltetixPlayerDataManager.Instance.SetCreatureLevel(CTypes.EUnitType.STARTER, CTypes.EUnitLevel.LVL1_UnlockCreature);
		cheats.InvokeCheatAction(CHEAT_ACTION.SHOW_CREATURE_UNLOCK);
		Assert.True(ArenaScene.RunUntil(() => CCreatureUnlockLogic.Current != null && CCreatureUnlockLogic.Current.m_bStarted, 900));
		EnginePlayer.RunFrames(30);

		Assert.Equal(new[] { "CLoadingScreen", "CCreatureUnlockLogic" }, CLogicManager.Instance.LogicList.Select(_l => _l.GetType().Name));
		Assert.Equal(9, CArenaBuilder.Instance.GetComponentsInChildren<CFloorTileVisual>().Length);
		ConcreteEntityPlayerUnit creature = GameObject.FindGameObjectWithTag("OwnUnitsLayer").GetComponentInChildren<ConcreteEntityPlayerUnit>();
		Assert.Equal(ArenaGridHelper.GridCenterTo3DPos(new SGridCoord(1, 1)), creature.transform.position);
		CCreatureData data = CStaticDataManager.Instance.GetCreatureConfig(CTypes.EUnitType.STARTER, CZaltetixPlayerDataManager.Instance.PlayerFaction);
		Assert.Equal(data.GetCreatureName(), Text("txt_CreatureTitle"));
		Assert.Equal(data.m_health.ToString(), Text("Hp"));
		Assert.True(GameObject.Find("Star1") != null && GameObject.Find("Star2") == null);
		Assert.True(GameObject.Find("SpecialLocked") != null && GameObject.Find("SpecialUnlocked") == null);
		Assert.Empty(ArenaScene.Errors);
	}
}
