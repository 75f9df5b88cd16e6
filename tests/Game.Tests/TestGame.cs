using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Starts and ends the game in the engine stand-in as the player does, for tests that run through the boot.
public static class TestGame
{
	// the logic errors that the logic manager caught (it only logs them) since the last boot's frames
	public static readonly List<Exception> Errors = new List<Exception>();
	static readonly ErrorListener s_ErrorListener = new ErrorListener();

	sealed class ErrorListener : ILogicExtendedListener
	{
		public void OnLogicAction(CLogic _logic, CLogicManager.EAction _action) { }
		public void OnLogicUpdate(CLogic _logic) { }
		public void OnLogicPostUpdate(CLogic _logic) { }
		public bool OnLogicException(Exception _e) { Errors.Add(_e); return false; }
	}

	// the save slots of this test run, apart from the player's and other runs'
	static TestGame()
	{
		NewSaveFolder();
	}

	// a new, empty folder for the save slots of the runs from now on
	public static string NewSaveFolder()
	{
		return EnginePlayer.PersistentDataPath = System.IO.Directory.CreateTempSubdirectory("zaltetix-tests").FullName;
	}

	// ends the previous run as the player's quit does (OnApplicationQuit resets the master manager), then empties the engine
	public static void Reset()
	{
		Application.Quit();
		try { EnginePlayer.Step(); }
		catch (Exception) { } // what the previous test left running may fail in its last frame
		EnginePlayer.Reset();
		Game.CLoadingScreen.currentInstance = null; // a static of the game's that the quit would have ended with the process
		EnginePlayer.DataPath = null;
		ScriptedInput.Clear();
		FieldInfo state = typeof(Game.CDralaviaGameInit).GetField("m_CurInitState", BindingFlags.NonPublic | BindingFlags.Static);
		state.SetValue(null, Enum.ToObject(state.FieldType, 0));
	}

	// the player's start: the scene "Startup" with its root object GameInit, then _frames frames; the scenes _scenes get the objects
	// of their SceneObjects layouts when they load
	public static Game.CDralaviaGameInit Boot(int _frames, params string[] _scenes)
	{
		Reset();
		SceneObjects.Provide(_scenes);
		Game.CDralaviaGameInit init = new GameObject("GameInit").AddComponent<Game.CDralaviaGameInit>();
		Run(_frames);
		return init;
	}

	// runs _frames frames; Errors then collects the logic errors from here on
	public static void Run(int _frames)
	{
		EnginePlayer.RunFrames(_frames);
		Errors.Clear();
		CLogicManager.Instance?.AddListener(s_ErrorListener);
	}

	public static string InitState
	{
		get { return typeof(Game.CDralaviaGameInit).GetField("m_CurInitState", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null).ToString(); }
	}

	// a Rewired action (RewiredConsts.ActionConst name) pressed for one frame (an axis to _value) and released (the UI input module
	// sends submit and moves on the press, the menus' own input code reacts on the release)
	public static void Press(string _action, float _value = 1f)
	{
		ScriptedInput.SetButton(_action, true);
		ScriptedInput.SetAxis(_action, _value);
		EnginePlayer.Step();
		ScriptedInput.SetButton(_action, false);
		ScriptedInput.SetAxis(_action, 0f);
		EnginePlayer.Step();
	}

	// runs frames until _done holds (true) or _maxFrames passed (false)
	public static bool RunUntil(Func<bool> _done, int _maxFrames = 600)
	{
		for (int i = 0; i < _maxFrames; i++)
		{
			if (_done()) return true;
			EnginePlayer.Step();
		}
		return _done();
	}
}
