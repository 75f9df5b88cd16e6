using System.Reflection;
using UnityEngine;

// Starts and ends the game in the engine stand-in as the player does, for tests that run through the boot.
public static class TestGame
{
	// the save slots of this test run, apart from the player's and other runs'
	static TestGame()
	{
		EnginePlayer.PersistentDataPath = System.IO.Directory.CreateTempSubdirectory("zaltetix-tests").FullName;
	}

	// ends the previous run as the player's quit does (OnApplicationQuit resets the master manager), then empties the engine
	public static void Reset()
	{
		Application.Quit();
		try { EnginePlayer.Step(); }
		catch (System.Exception) { } // what the previous test left running may fail in its last frame
		EnginePlayer.Reset();
		EnginePlayer.DataPath = null;
		ScriptedInput.Clear();
		FieldInfo state = typeof(Game.CDralaviaGameInit).GetField("m_CurInitState", BindingFlags.NonPublic | BindingFlags.Static);
		state.SetValue(null, System.Enum.ToObject(state.FieldType, 0));
	}

	// the player's start: the scene "Startup" with its root object GameInit, then _frames frames
	public static Game.CDralaviaGameInit Boot(int _frames)
	{
		Reset();
		Game.CDralaviaGameInit init = new GameObject("GameInit").AddComponent<Game.CDralaviaGameInit>();
		EnginePlayer.RunFrames(_frames);
		return init;
	}

	public static string InitState
	{
		get { return typeof(Game.CDralaviaGameInit).GetField("m_CurInitState", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null).ToString(); }
	}
}
