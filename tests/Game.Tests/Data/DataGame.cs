using System;
using System.IO;
using UnityEngine;

// Boots the game with its save files in a folder of the test's own, and catches what the game logs.
public static class DataGame
{
	// a new, empty save folder unless _saveFolder is given (to boot again on the same files)
	public static string Boot(int _frames, string _saveFolder = null)
	{
		// other tests point the data path at a throw-away project: use the game's own Assets folder again
		EnginePlayer.DataPath = null;
		_saveFolder ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "t3_" + Guid.NewGuid().ToString("N"))).FullName;
		EnginePlayer.PersistentDataPath = _saveFolder;
		TestGame.Boot(_frames);
		return _saveFolder;
	}

	// the console output (Debug.Log*) written while _action runs
	public static string Log(Action _action)
	{
		TextWriter oldOut = Console.Out, oldError = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Console.SetError(log);
		try { _action(); }
		finally { Console.SetOut(oldOut); Console.SetError(oldError); }
		return log.ToString();
	}
}
