// Stand-in for the Unity player: makes the scene "Startup" active, creates its one root object "GameInit"
// with Game.CDralaviaGameInit and runs frames until Application.Quit() or --frames N.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] _args)
	{
		int iFrames = -1;
		for (int i = 0; i < _args.Length - 1; i++)
		{
			if (_args[i] == "--frames")
				iFrames = int.Parse(_args[i + 1]);
			else if (_args[i] == "--input")
				ScriptedInput.LoadScript(_args[i + 1]);
		}

		EnginePlayer.Reset();
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("Startup"));
		new GameObject("GameInit").AddComponent<Game.CDralaviaGameInit>();

		for (int iFrame = 0; !EnginePlayer.QuitRequested && iFrame != iFrames; iFrame++)
			EnginePlayer.Step();
		Console.WriteLine("Player stopped after " + Time.frameCount + " frames.");
		return 0;
	}
}
