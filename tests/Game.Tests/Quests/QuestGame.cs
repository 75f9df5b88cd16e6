using Game;

// Boots the game (on new save files unless _sameSaves) and selects slot 0 with the quest updates on, as CDemoLogic does once loaded.
static class QuestGame
{
	public static void Boot(bool _sameSaves = false)
	{
		// Without a new folder, the boot reads the saves the previous boot wrote.
		if (!_sameSaves) TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
		// Both switches are on. The tests turn both off to pause quests.
		CQuestManager.Instance.UpdatingEnabled = true;
		CQuestManager.Instance.SetQuestUpdatesEnabled(true);
	}

	public static int Money { get { return CPlayerManager.Instance.GetResourceAmount(CTypes.EResourceType.MONEY); } }
}
