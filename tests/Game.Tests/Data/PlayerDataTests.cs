/*
 * Checks that player data written through the player manager, the player data manager and the
 * overview manager lands in the currently selected save slot, and is swapped out when another slot
 * is selected. The test boots with a fresh save folder and selects slot 0. It then changes money,
 * faction, deck, creature levels, minis and location stars, saves, selects slot 1 and switches
 * back to 0, reading each value again. The money-changed event is recorded so the test can see
 * both the raise and the reset caused by the slot switch.
 */
using System.Collections.Generic;
using Dralavia.Utils;
using Dralavia.Xml;
using Game;
using Game.Data;
using Xunit;

// CPlayerManager, CZaltetixPlayerDataManager and COverviewManager keep the player's data in the selected slot
public class PlayerDataTests
{
	[Fact]
	public void PlayerDataIsKeptInTheSelectedSlot()
	{
		TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
		CZaltetixPlayerDataManager player = CZaltetixPlayerDataManager.Instance;
		List<(int, int)> moneyChanges = new List<(int, int)>();
		// Each event carries the new total and the offset, so the list can hold both the +30
		// change and the (0, 0) raised when slot 1 is selected.
		COverviewManager.Instance.OnMoneyChanged += (_money, _offset) => moneyChanges.Add((_money, _offset));

		CPlayerManager.Instance.AdjustResourceAmount(CTypes.EResourceType.MONEY, 30);
		Assert.Equal(30, CPlayerManager.Instance.GetResourceAmount(CTypes.EResourceType.MONEY));
		Assert.Equal(new[] { (30, 30) }, moneyChanges);

		Assert.False(player.IsPlayerFactionSet);
		// Before a faction is chosen, PlayerFaction still reads STONE, so IsPlayerFactionSet, not
		// the faction value, tells whether the player picked one.
		Assert.Equal(CTypes.EFaction.STONE, player.PlayerFaction);
		player.PlayerFaction = CTypes.EFaction.LAVA;
		player.SetSlot(0, CTypes.EUnitType.TANK);
		player.SetSlot(2, CTypes.EUnitType.SCOUT);
		// Slots 0 and 2 were set and slot 1 was not, yet the expected deck has only two entries,
		// TANK then SCOUT.
		Assert.Equal(new[] { CTypes.EUnitType.TANK, CTypes.EUnitType.SCOUT }, player.GetCurrentDeck());
		Assert.Equal((1, 0), (player.GetCreatureLevel(CTypes.EUnitType.STARTER), player.GetCreatureLevel(CTypes.EUnitType.TANK)));
		player.SetCreatureLevel(CTypes.EUnitType.TANK, CTypes.EUnitLevel.LVL2_SpecialUnlock);
		// The test expects 120 heal minis to read back as 99, and attack boost at 3 then adjusted
		// by -5 to read back as 0.
		player.SetMinis(EMiniModifierType.HEAL_INSTANT, 120);
		player.AdjustMinis(EMiniModifierType.ATTACK_BOOST, 3);
		player.AdjustMinis(EMiniModifierType.ATTACK_BOOST, -5);
		player.SetLocationProgress(1, 2);
		// Stars are set to 2 and then 1, yet 2 is read back later, so the lower result does not
		// replace the higher one.
		player.SetLocationProgress(1, 1);
		// The save comes before the slot switch; the checks after switching back read the values
		// from slot 0's stored data.
		CSaveDataManager.Instance.SaveCurrentSlotIfDirty();

		// another slot holds its own data; selecting the first again brings it back
		CSaveDataManager.Instance.SaveMenuInitSaveGame(1);
		Assert.Equal((0, false, CTypes.EUnitType.NONE), (COverviewManager.Instance.Money, player.IsPlayerFactionSet, player.GetSlot(0)));
		// Selecting slot 1 raises the money event with (0, 0): the new total and no offset.
		Assert.Equal((0, 0), moneyChanges[^1]);
		CSaveDataManager.Instance.SetCurrentSlotId(0);
		Assert.Equal(30, COverviewManager.Instance.Money);
		Assert.Equal(CTypes.EFaction.LAVA, player.PlayerFaction);
		Assert.True(player.IsCreatureSet(CTypes.EUnitType.SCOUT));
		Assert.Equal(2, player.GetCreatureLevel(CTypes.EUnitType.TANK));
		Assert.Equal((99, 0, 99), (player.GetMiniCount(EMiniModifierType.HEAL_INSTANT), player.GetMiniCount(EMiniModifierType.ATTACK_BOOST), player.GetTotalMiniCount()));
		Assert.Equal(2, player.GetLocationStars(1));
	}

	[Fact]
	public void ResourceTablesAreGivenCheckedAndConsumed()
	{
		TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
		CPlayerManager manager = CPlayerManager.Instance;
		XmlDocument xml = new XmlDocument();
		xml.LoadXml("<node><resourceTable><item id=\"MONEY\" amount=\"10-20\" chance=\"1\"/><money amount=\"1000\" chance=\"0\"/></resourceTable></node>");
		CResourceTable reward = new CResourceTable(xml.DocumentElement.ChildNodes.GetNamedItem("resourceTable"));
		Assert.Equal((10, 20), (reward.GetRow(0).amountRange.min, reward.GetRow(0).amountRange.maxInclusive));

		// rows are drawn by chance, amounts from their range
		manager.AdjustResourceAmount(reward);
		int money = COverviewManager.Instance.Money;
		Assert.InRange(money, 10, 20);

		// what is missing of a price, then paying it (a row costs its range's minimum)
		CResourceTable price = new CResourceTable();
		price.AddRow(new CResourceTable.CTableRow(CTypes.EResourceType.MONEY, new IntRange(money + 5, money + 9)));
		CResourceTable missing = manager.CheckResources(price);
		Assert.Equal(5, missing.GetRowValueByTypeOrNull(CTypes.EResourceType.MONEY));
		Assert.False(manager.CheckResource(price.GetRow(0)));
		CResourceTable pay = new CResourceTable();
		pay.AddRow(reward.GetRow(0));
		manager.ConsumeResources(pay * 0.5f);
		Assert.Equal(money - 5, COverviewManager.Instance.Money);
		Assert.True(manager.CheckResource(new CResourceTable.CTableRow(CTypes.EResourceType.MONEY, money - 5)));

		Assert.Equal(-1, manager.GetResourceAmount(new CTypes.SResourceInfo(CTypes.EResourceType.CAR_PART, 1)));
		Assert.Throws<System.NotImplementedException>(() => manager.AdjustResourceAmount(CTypes.EResourceType.NONE, 1));
	}
}
