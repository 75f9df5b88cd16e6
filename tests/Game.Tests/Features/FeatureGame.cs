using System;
using System.IO;
using Game;
using UnityEngine;

// Starts the game for the feature tests: a fresh profile folder, the boot, and save slot 1 picked as the save menu does.
static class FeatureGame
{
	public static void BootWithSlot()
	{
		EnginePlayer.PersistentDataPath = Path.Combine(Path.GetTempPath(), "features_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(EnginePlayer.PersistentDataPath);
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
	}

	// the CheatManager of the start scene with its cheat definition
	public static CheatManager AddCheats(CHEATS _flags)
	{
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition { m_activeCheats = _flags };
		return cheats;
	}
}
