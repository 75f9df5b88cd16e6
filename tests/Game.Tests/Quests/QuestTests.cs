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
		Assert.Equal(new[] { false }, CQuestManager.Instance.GetActiveQuestOrNull(1).GetStates());

		CPlayerManager.Instance.AdjustResourceAmount(CTypes.EResourceType.MONEY, 60);
		EnginePlayer.RunFrames(10);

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
		QuestGame.Boot(Application.persistentDataPath);
		// the condition "more than 150 coins" stays completed from the save, whatever the money is now
		CPlayerManager.Instance.AdjustResourceAmount(CTypes.EResourceType.MONEY, -100);
		EnginePlayer.RunFrames(5);

		Assert.Equal(60, QuestGame.Money);
		Assert.Equal(new[] { 1 }, CQuestManager.Instance.CompletedQuests);
		CQuest restored = Assert.Single(CQuestManager.Instance.ActiveQuestsList);
		Assert.Equal(2, restored.uid);
		Assert.False(restored.IsNew);
		Assert.Equal(new[] { false, true }, restored.GetStates());
	}
}
