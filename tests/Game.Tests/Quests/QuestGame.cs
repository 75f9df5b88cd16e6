using System.IO;
using Game;
using UnityEngine;

// Boots the game on save files of its own and selects slot 0 with the quest updates on, as CDemoLogic does once loaded.
static class QuestGame
{
	public static void Boot(string _saveFolder = null)
	{
		EnginePlayer.PersistentDataPath = _saveFolder ?? Directory.CreateTempSubdirectory("quests").FullName;
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
		CQuestManager.Instance.UpdatingEnabled = true;
		CQuestManager.Instance.SetQuestUpdatesEnabled(true);
	}

	public static int Money { get { return CPlayerManager.Instance.GetResourceAmount(CTypes.EResourceType.MONEY); } }
}
