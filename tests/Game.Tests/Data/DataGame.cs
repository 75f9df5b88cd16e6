using System;
using System.IO;

// Catches what the game logs.
public static class DataGame
{
	// the console output (Debug.Log*) written while _action runs
	public static string Log(Action _action)
	{
		TextWriter oldOut = Console.Out, oldError = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Console.SetError(log);
		// Restoring in finally keeps a throwing action from leaving the console redirected. The
		// exception still propagates, and the log is lost.
		try { _action(); }
		finally { Console.SetOut(oldOut); Console.SetError(oldError); }
		return log.ToString();
	}
}
