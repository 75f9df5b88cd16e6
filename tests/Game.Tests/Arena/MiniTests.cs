using Game;
using Game.Arena;
using Game.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Level 1 of Region1 with the player's minis filled by the cheat (10 of each); the minis phase follows P1, E1, P2, E2.
public class MiniTests : ArenaTest
{
	static ConcreteEntityUnit Unit(string _id) { return SpecialAttackTests.Unit(_id); }

	// runs the creatures' turns (the player skips) until the minis phase shows its HUD, returns the placement mode
	static CBehaviourModeMiniPlacement MiniPhase()
	{
		// The placement mode must also be unpaused, or a submit would be ignored.
		SkipUntil(() => CIngameHUD.CurrentInstance.MinisAction.Active && !CIngameHUD.CurrentInstance.MinisAction.DataProvider.Paused);
		return CIngameHUD.CurrentInstance.MinisAction.DataProvider;
	}

	static void SkipUntil(System.Func<bool> _done)
	{
		// Every 100 frames without _done, a player turn that is waiting for input is ended; AI
		// turns run on by themselves.
		while (!TestGame.RunUntil(_done, 100))
			if (ArenaScene.Player != null && ArenaScene.Player.IsRunning && ArenaScene.Player.Mode != EBehaviourMode.None) ArenaScene.Player.EndPhase();
	}

	static void Start(int _minis)
	{
		// The cheat runs between Boot and Load, so the minis are in the player data before the
		// level reads them.
		ArenaScene.Boot();
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition();
		if (_minis > 0) cheats.InvokeCheatAction(CHEAT_ACTION.SET_MINIS);
		ArenaScene.Load(1);
	}

	// a click on the HUD's entry of the mini
	static void SelectMini(EMiniModifierType _mini)
	{
		// The HUD names each entry "Mini" plus the enum's integer value.
		GameObject.Find("Mini" + (int)_mini).GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
	}

	[Fact]
	public void TheMiniPhasePlacesTheSelectedMiniOnTheSubmittedUnit()
	{
		Start(10);
		CBehaviourModeMiniPlacement minis = MiniPhase();
		// ATTACK_INSTANT is the mini selected when the phase opens.
		Assert.Equal(EMiniModifierType.ATTACK_INSTANT, minis.SelectedMini);

		ArenaScene.Submit(Unit("E1").GridPos);
		CPhaseController phases = ArenaScene.Session.PhaseController;
		Assert.True(TestGame.RunUntil(() => phases.CurrentPhase != phases.ArenaMinisPhase));
		// The instant attack takes E1 to 7, and one ATTACK_INSTANT is used: 10 becomes 9.
		Assert.Equal(7, Unit("E1").Hp);
		Assert.Equal(9, CZaltetixPlayerDataManager.Instance.GetMiniCount(EMiniModifierType.ATTACK_INSTANT));

		// the next round's minis phase places the mini clicked in it
		minis = MiniPhase();
		SelectMini(EMiniModifierType.MOVE_BOOST);
		Assert.Equal(EMiniModifierType.MOVE_BOOST, minis.SelectedMini);
		ArenaScene.Submit(Unit("P1").GridPos);
		Assert.True(TestGame.RunUntil(() => Unit("P1").HasModificationFlag(EModificationFlags.MOVE_BOOST)));
	}

	[Fact]
	public void BoostsLastUntilTheirActionOwnUnitMinisSkipEnemiesAndNoMinisSkipThePhase()
	{
		Start(10);
		CBehaviourModeMiniPlacement minis = MiniPhase();
		SelectMini(EMiniModifierType.ATTACK_BOOST);
		Assert.Equal(EMiniModifierType.ATTACK_BOOST, minis.SelectedMini);
		// An own-unit mini ignores an enemy, so the mode stays unpaused and waits.
		ArenaScene.Submit(Unit("E1").GridPos); // not a target of an own-unit mini
		EnginePlayer.RunFrames(10);
		Assert.False(minis.Paused);
		ArenaScene.Submit(Unit("P1").GridPos);
		Assert.True(TestGame.RunUntil(() => Unit("P1").HasModificationFlag(EModificationFlags.ATTACK_BOOST)));
		// With the boost, P1's damage is 4, against the 3 its attack does in HudTests.
		Assert.Equal(4, Unit("P1").DamageValue);

		// P1's next attack uses the boost once
		CPlayerUnitBehaviour player = SpecialAttackTests.PlayerTurnOf("P1");
		ConcreteEntityUnit enemy = Unit("E1");
		int hp = enemy.Hp;
		player.ChangeMode(EBehaviourMode.Attack);
		TestGame.RunUntil(() => !player.IsPaused, 30);
		ArenaScene.Submit(enemy.GridPos);
		// The attack is over once the turn has ended or the behaviour is back in Move mode.
		Assert.True(TestGame.RunUntil(() => !player.IsRunning || (player.Mode == EBehaviourMode.Move && !player.IsPaused)));
		Assert.Equal(hp - 4, enemy.Hp);
		Assert.False(Unit("P1").HasModificationFlag(EModificationFlags.ATTACK_BOOST));
		// The run ends here so the second Start boots afresh.
		ArenaScene.End();

		// without minis the phase ends by itself, its HUD never shown
		Start(0);
		CPhaseController phases = ArenaScene.Session.PhaseController;
		SkipUntil(() => phases.CurrentPhase == phases.ArenaMinisPhase);
		Assert.True(TestGame.RunUntil(() => phases.CurrentPhase != phases.ArenaMinisPhase));
		// With no minis, the phase passes without showing its HUD.
		Assert.False(CIngameHUD.CurrentInstance.MinisAction.Active);
	}
}
