/*
 * Plays quests through the quest manager on a booted game. The first quest completes once enough
 * money is held, pays its reward and starts the next, and the saved slot restores quest progress
 * after a reboot on the same save files. The rules tests check chain validation, paused updates, a
 * ranged reward and auto-completion of a quest saved with another version number.
 */
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

public class QuestTests
{
	[Fact]
	public void QuestEndsPaysItsRewardStartsTheNextAndIsRestoredWithTheSlot()
	{
		QuestGame.Boot();
		CQuestManager.Instance.CreateAndAddQuest("Q01_FirstCoins", true);
		EnginePlayer.RunFrames(5);
		// Before any money is added, the quest's single condition is open.
		Assert.Equal(new[] { false }, CQuestManager.Instance.GetActiveQuestOrNull(1).GetStates());

		CPlayerManager.Instance.AdjustResourceAmount(CTypes.EResourceType.MONEY, 60);
		EnginePlayer.RunFrames(10);

		// The balance starts at 0, so the 60 coins added plus the reward of 100 give 160.
		Assert.Equal(160, QuestGame.Money);
		Assert.Equal(new[] { 1 }, CQuestManager.Instance.CompletedQuests);
		CQuest next = Assert.Single(CQuestManager.Instance.ActiveQuestsList);
		Assert.Equal(2, next.uid);
		Assert.Equal("Visit Demo", next.GetTitle());
		Assert.Equal(new[] { "Reach the level Demo", "Own more than 150 coins" }, next.GetStateTexts());
		// the HUD reads the states: a condition that stays completed is kept from then on, and the quest is saved again
		Assert.Equal(new[] { false, true }, next.GetStates());
		EnginePlayer.RunFrames(1);

		CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
		// Rebooting on the same save files restores slot 0 from disk.
		QuestGame.Boot(_sameSaves: true);
		// the condition "more than 150 coins" stays completed from the save, whatever the money is now
		CPlayerManager.Instance.AdjustResourceAmount(CTypes.EResourceType.MONEY, -100);
		EnginePlayer.RunFrames(5);

		// 160 - 100 = 60, and no reward is paid again.
		Assert.Equal(60, QuestGame.Money);
		Assert.Equal(new[] { 1 }, CQuestManager.Instance.CompletedQuests);
		CQuest restored = Assert.Single(CQuestManager.Instance.ActiveQuestsList);
		Assert.Equal(2, restored.uid);
		Assert.False(restored.IsNew);
		Assert.Equal(new[] { false, true }, restored.GetStates());
	}
}

public class QuestRulesTests
{
	[Fact]
	public void TheMainChainStartsItsFirstOpenQuestOnceAndUnknownQuestsAreRefused()
	{
		QuestGame.Boot();
		CQuestManager.Instance.ValidateQuestChains();
		// A second validation starts nothing new.
		CQuestManager.Instance.ValidateQuestChains();
		CQuest first = Assert.Single(CQuestManager.Instance.ActiveQuestsList);
		Assert.Equal(1, first.uid);
		Assert.True(CQuestManager.Instance.IsMainQuest(1));

		CQuestManager.Instance.AddQuest(CQuestManager.Instance.CreateQuestFromPrefab("Q01_FirstCoins"), true);
		// Adding the same quest again still leaves one active quest.
		Assert.Single(CQuestManager.Instance.ActiveQuestsList);
		Assert.Throws<GameConfigException>(() => CQuestManager.Instance.CreateAndAddQuest("Q99_Unknown", true));
	}

	[Fact]
	public void PausedQuestsWaitAndAnAutoCompletedQuestPaysItsRangedReward()
	{
		QuestGame.Boot();
		CQuestManager.Instance.UpdatingEnabled = false;
		CQuestManager.Instance.SetQuestUpdatesEnabled(false);
		CQuestManager.Instance.CreateAndAddQuest("Q01_FirstCoins", true);
		CPlayerManager.Instance.AdjustResourceAmount(CTypes.EResourceType.MONEY, 60);
		EnginePlayer.RunFrames(10);
		// With updates off, the money is added but the quest is not checked.
		Assert.Equal(60, QuestGame.Money);
		Assert.Empty(CQuestManager.Instance.CompletedQuests);

		CQuestManager.Instance.UpdatingEnabled = true;
		CQuestManager.Instance.SetQuestUpdatesEnabled(true);
		EnginePlayer.RunFrames(10);
		Assert.Equal(160, QuestGame.Money);

		// Q02's reward is 40-60 coins
		CQuestManager.Instance.GetActiveQuestOrNull(2).AutoComplete();
		EnginePlayer.RunFrames(10);
		// 160 plus a reward of 40 to 60 gives 200 to 220.
		Assert.InRange(QuestGame.Money, 200, 220);
		Assert.Equal(new[] { 1, 2 }, CQuestManager.Instance.CompletedQuests);
		CQuestManager.Instance.ValidateQuestChains();
		// After quests 1 and 2, validation starts no further quest.
		Assert.Empty(CQuestManager.Instance.ActiveQuestsList);
	}

	[Fact]
	public void AQuestSavedWithAnotherVersionIsAutoCompletedOnLoad()
	{
		QuestGame.Boot();
		CQuestManager.Instance.CreateAndAddQuest("Q01_FirstCoins", true);
		EnginePlayer.RunFrames(5);
		// Overwrites quest 1's saved data with version number 7 and marks the slot dirty so that
		// it really is saved.
		CSaveDataManager.Instance.GetCurrentSlot().GetQuestsData().UpdateQuest(new CSerializedQuest { uid = 1, versionNumber = 7 });
		CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;
		CSaveDataManager.Instance.SaveCurrentSlotIfDirty();

		QuestGame.Boot(_sameSaves: true);
		EnginePlayer.RunFrames(10);
		Assert.Equal(new[] { 1 }, CQuestManager.Instance.CompletedQuests);
		// Auto-completion on load pays the reward of 100 onto the empty balance and starts quest
		// 2.
		Assert.Equal(100, QuestGame.Money);
		Assert.Equal(2, Assert.Single(CQuestManager.Instance.ActiveQuestsList).uid);
	}
}
