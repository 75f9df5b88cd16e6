/*
 * Timing API whose methods all have empty bodies: calls have no effect, and StopTimeout always
 * returns false, so no stopwatch ever reports a timeout.
 */
using UnityEngine;


public class CDralaviaStopWatch
{
	public static void Init()
	{
		return;
	}

	public static void DeInit()
	{
		return;
	}

	public static void Start(string _StopWatchName)
	{
		return;
	}

	public static void Stop(string _StopWatchName)
	{
		return;
	}

	public static void StopAndRemove(string _StopWatchName)
	{
		return;
	}

	public static bool StopTimeout(string _StopWatchName, int _TimeOutMillis)
	{
		return false;
	}

	public static void StopNoResetNoOutput(string _StopWatchName)
	{
		return;
	}

	public static void Reset(string _StopWatchName)
	{
		return;
	}

	public static void ResetAndStart(string _StopWatchName)
	{
		return;
	}

	public static void ShowAll()
	{
		return;
	}

	public static void RemoveAll()
	{
		return;
	}
}
