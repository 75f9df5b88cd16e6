/*
 * Tests each special attack by unit type and faction on level 1. Start sets the deck's first
 * creature and the player's faction before loading, so P1 takes that type, and then waits for the
 * first player turn. The helpers move P1, enter the special mode and submit a target, or skip
 * player turns until a given unit's turn. The effects are then checked across later turns and
 * rounds.
 */
using System;
using Game;
using Game.Arena;
using Game.Data;
using Xunit;

// Level 1 of Region1 (4 x 5): P1 (0,0), P2 (3,0) TANK, E1 (0,4) STARTER, E2 (3,4) TANK; turns P1, E1, P2, E2, minis, environment.
// P1 is the first creature of the player's deck.
public class SpecialAttackTests : ArenaTest
{
	/// <summary>
	/// Internal so HudTests and MiniTests reuse it.
	/// </summary>
	internal static ConcreteEntityUnit Unit(string _id) { return (ConcreteEntityUnit)ArenaScene.Session.EntityController.GetEntity(_id); }
	/// <summary>
	/// The id of the unit whose turn runs in the creatures phase, or null when there is none.
	/// </summary>
	internal static string Current { get { return ArenaScene.Session.PhaseController.ArenaCreaturesPhase.GetCurrentUnit()?.EntityId; } }

	// the arena with _unitType as the deck's first creature and the player's faction _faction
	internal static CPlayerUnitBehaviour Start(CTypes.EUnitType _unitType, CTypes.EFaction _faction = CTypes.EFaction.STONE)
	{
		ArenaScene.Boot();
		// The slot and faction are set between Boot and Load, so the loaded level builds P1 from
		// them.
		CZaltetixPlayerDataManager.Instance.SetSlot(0, _unitType);
		CZaltetixPlayerDataManager.Instance.PlayerFaction = _faction;
		ArenaScene.Load(1);
		return ArenaScene.PlayerTurn();
	}

	// the player's special mode, submitted on _target once the mode is shown
	internal static void Special(CPlayerUnitBehaviour _player, SGridCoord _target)
	{
		_player.ChangeMode(EBehaviourMode.Special);
		// The mode stays paused for some frames after a change. The result of the wait isn't
		// checked; the submit follows anyway.
		TestGame.RunUntil(() => !_player.IsPaused, 30);
		ArenaScene.Submit(_target);
	}

	// ends the player's turns (skip) until the player unit _id's turn begins
	internal static CPlayerUnitBehaviour PlayerTurnOf(string _id)
	{
		// Each pass waits up to 2400 frames for the next player turn. It returns only when that
		// turn belongs to _id, and ends any other player turn.
		for (CPlayerUnitBehaviour player = ArenaScene.PlayerTurn(2400); ; player = ArenaScene.PlayerTurn(2400))
		{
			if (Current == _id) return player;
			player.EndPhase();
			TestGame.RunUntil(() => !player.IsRunning);
		}
	}

	static void MoveTo(CPlayerUnitBehaviour _player, SGridCoord _coord)
	{
		ArenaScene.Submit(_coord);
		// A finished move switches the behaviour to Attack.
		Assert.True(TestGame.RunUntil(() => _player.Mode == EBehaviourMode.Attack && !_player.IsPaused));
	}

	[Fact]
	public void BurnFromTheSpecialModeDamagesTheEnemyNowAndWhenItsTurnsStart()
	{
		CPlayerUnitBehaviour player = Start(CTypes.EUnitType.DAMAGER, CTypes.EFaction.LAVA);
		MoveTo(player, new SGridCoord(0, 3));
		Special(player, new SGridCoord(0, 4));
		Assert.True(TestGame.RunUntil(() => !player.IsRunning));
		// The special hits E1 for 3, taking it from 10 to 7, and leaves it burning.
		Assert.Equal(7, Unit("E1").Hp);
		Assert.True(Unit("E1").HasModificationFlag(EModificationFlags.BURNING));
		Assert.Equal(3, Unit("P1").SpecialAttackBehaviour.Cooldown);

		Assert.True(TestGame.RunUntil(() => Current == "P2"));
		// At the start of E1's turn the burn takes one more hp, 7 to 6, before P2's turn begins.
		Assert.Equal(6, Unit("E1").Hp);
	}

	[Fact]
	public void FrozenEnemySkipsOneTurnShieldBlocksDamageAndParalysisOrShieldKeepOffOtherEffects()
	{
		CPlayerUnitBehaviour player = Start(CTypes.EUnitType.DAMAGER, CTypes.EFaction.ICE);
		MoveTo(player, new SGridCoord(0, 3));
		Special(player, new SGridCoord(0, 4));
		Assert.True(TestGame.RunUntil(() => !player.IsRunning));
		Assert.True(Unit("E1").HasModificationFlag(EModificationFlags.FROZEN));
		// A frozen unit can't be given BURNING by a special attack.
		Assert.False(Unit("E1").CanUnitReceiveModifier(EModificationFlags.BURNING, EModifierSource.SPECIAL_ATTACK));

		// E1's turn is skipped: P1 beside it is not attacked
		player = ArenaScene.PlayerTurn();
		Assert.Equal("P2", Current);
		// P1 still has the 9 hp it had before E1's skipped turn.
		Assert.Equal(9, Unit("P1").Hp);
		ConcreteEntityUnit tank = Unit("P2");
		player.NotifyActionTriggeredByGui();
		Assert.True(TestGame.RunUntil(() => tank.HasModificationFlag(EModificationFlags.SHIELDED) && player.Mode == EBehaviourMode.Move && !player.IsPaused));
		// A shielded unit can't be given POISONED by a mini.
		Assert.False(tank.CanUnitReceiveModifier(EModificationFlags.POISONED, EModifierSource.MINI));
		bool hit = false;
		tank.ApplyDamage(5, () => hit = true, null);
		Assert.True(TestGame.RunUntil(() => hit));
		// The shield blocks all 5 damage, so the tank keeps its 14 hp.
		Assert.Equal(14, tank.Hp);
		player.EndPhase();

		// the next round E1 thaws and attacks, P2's shield ends when P2's turn starts
		PlayerTurnOf("P2");
		Assert.False(Unit("E1").HasModificationFlag(EModificationFlags.FROZEN));
		// E1 has thawed and attacked, so P1 is below 9 hp.
		Assert.True(Unit("P1").Hp < 9);
		Assert.False(tank.HasModificationFlag(EModificationFlags.SHIELDED));
	}

	[Fact]
	public void EnergyTransferDrainsTheEnemyAndHealsTheHurtCaster()
	{
		CPlayerUnitBehaviour player = Start(CTypes.EUnitType.RANGED);
		// Skipping ahead to P1's next turn gives the enemies time to wound P1, which the check on
		// casterHp requires.
		player.EndPhase();
		TestGame.RunUntil(() => !player.IsRunning);
		player = PlayerTurnOf("P1");
		ConcreteEntityUnit caster = Unit("P1"), enemy = Unit("E1");
		int casterHp = caster.Hp, enemyHp = enemy.Hp;
		Assert.True(casterHp < caster.MaxHp);
		Special(player, enemy.GridPos);
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Move && !player.IsPaused));
		// The special takes 2 hp from E1.
		Assert.Equal(enemyHp - 2, enemy.Hp);
		// It gives those 2 hp to P1, capped at MaxHp.
		Assert.Equal(Math.Min(caster.MaxHp, casterHp + 2), caster.Hp);
	}

	[Fact]
	public void FakerIsPlacedThroughItsSubUiAndCancelPlacesNone()
	{
		CPlayerUnitBehaviour player = Start(CTypes.EUnitType.SCOUT);
		// The SCOUT's special on (1,0) opens the faker selection. Cancel returns to Special mode
		// and places nothing there.
		Special(player, new SGridCoord(1, 0));
		Assert.True(TestGame.RunUntil(() => UnityEngine.GameObject.Find("FakerSelection") != null && UnityEngine.GameObject.Find("FakerSelection").activeInHierarchy));
		ArenaEndTests.Click("BtnCancelFaker");
		Assert.True(TestGame.RunUntil(() => !player.IsPaused && player.Mode == EBehaviourMode.Special));
		Assert.Empty(ArenaScene.Session.GridController.GetEntityIds(new SGridCoord(1, 0), true));

		ArenaScene.Submit(new SGridCoord(1, 0));
		Assert.True(TestGame.RunUntil(() => UnityEngine.GameObject.Find("BtnConfirmFaker") != null));
		// Confirming places one entity on (1,0) and marks P1 with FAKER_ACTIVE.
		ArenaEndTests.Click("BtnConfirmFaker");
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Move && !player.IsPaused));
		Assert.True(Unit("P1").HasModificationFlag(EModificationFlags.FAKER_ACTIVE));
		Assert.Single(ArenaScene.Session.GridController.GetEntityIds(new SGridCoord(1, 0), true));
	}

	[Fact]
	public void CombatModeAttacksTheEnemyThatEntersItsRange()
	{
		CPlayerUnitBehaviour player = Start(CTypes.EUnitType.STARTER);
		player.NotifyActionTriggeredByGui();
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Move && !player.IsPaused));
		// While combat mode waits, P1's special stays blocked.
		Assert.True(Unit("P1").SpecialAttackBehaviour.IsBlocked);
		player.EndPhase();
		PlayerTurnOf("P2");
		// E1 entered P1's attack range on its turn and was hit for 3, 10 to 7. The block is
		// cleared by P2's turn.
		Assert.Equal(7, Unit("E1").Hp);
		Assert.False(Unit("P1").SpecialAttackBehaviour.IsBlocked);
	}
}
