/*
 * Filters log messages by level and type, passes them to registered listeners, then prints
 * warnings and errors to the Unity log or standard output depending on platform and UseUnityLog.
 * Only the three-argument Log, both LogError overloads and Assert do work; the other Log,
 * LogWarning, LogInfo and LogFatal overloads have empty bodies. Assert reports failure by throwing
 * AssertionFailedException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from InvalidOperationException, so handlers for that type also catch failed assertions.
/// </summary>
public class AssertionFailedException : InvalidOperationException
{
	public AssertionFailedException()
	{
	}

	public AssertionFailedException(string message)
		: base(message)
	{
	}

	public AssertionFailedException(string message, Exception inner)
		: base(message, inner)
	{
	}
}

public class CDralaviaDebug
{
	public delegate void OnLogDelegate(object obj, CDralaviaLogType logType, CDralaviaLogLevel logLevel);

	public static bool UseUnityLog = false;

	/// <summary>
	/// Maps each level to the flag set of log types allowed at that level; the three levels start
	/// with the same set. Log indexes this dictionary directly, so a level without an entry throws
	/// KeyNotFoundException.
	/// </summary>
	public static Dictionary<CDralaviaLogLevel, CDralaviaLogType> LogFilter = new Dictionary<CDralaviaLogLevel, CDralaviaLogType>()
	{
		{
			CDralaviaLogLevel.Debug,
			CDralaviaLogType.Default | CDralaviaLogType.Editor | CDralaviaLogType.GUI | CDralaviaLogType.Communication | CDralaviaLogType.Sound | CDralaviaLogType.Match | CDralaviaLogType.AI | CDralaviaLogType.Facebook | CDralaviaLogType.IO | CDralaviaLogType.Logic | CDralaviaLogType.Mail | CDralaviaLogType.AssetProcessor | CDralaviaLogType.Memory | CDralaviaLogType.Tk2d | CDralaviaLogType.Entity
		},
		{
			CDralaviaLogLevel.Warning,
			CDralaviaLogType.Default | CDralaviaLogType.Editor | CDralaviaLogType.GUI | CDralaviaLogType.Communication | CDralaviaLogType.Sound | CDralaviaLogType.Match | CDralaviaLogType.AI | CDralaviaLogType.Facebook | CDralaviaLogType.IO | CDralaviaLogType.Logic | CDralaviaLogType.Mail | CDralaviaLogType.AssetProcessor | CDralaviaLogType.Memory | CDralaviaLogType.Tk2d | CDralaviaLogType.Entity
		},
		{
			CDralaviaLogLevel.Error,
			CDralaviaLogType.Default | CDralaviaLogType.Editor | CDralaviaLogType.GUI | CDralaviaLogType.Communication | CDralaviaLogType.Sound | CDralaviaLogType.Match | CDralaviaLogType.AI | CDralaviaLogType.Facebook | CDralaviaLogType.IO | CDralaviaLogType.Logic | CDralaviaLogType.Mail | CDralaviaLogType.AssetProcessor | CDralaviaLogType.Memory | CDralaviaLogType.Tk2d | CDralaviaLogType.Entity
		}
	};

	private static event OnLogDelegate OnLogEvent;

	public static void Log(object _Obj, CDralaviaLogType type, CDralaviaLogLevel level)
	{
		// Passes if any bit of type is allowed for the level, e.g. Error with IO passes because IO
		// is in the Error set.
		if ((LogFilter[level] & type) == 0)
		{
			return;
		}

		// Listeners get the raw object, and are called even for levels that are then not printed,
		// such as Debug.
		if (OnLogEvent != null)
		{
			OnLogEvent(_Obj, type, level);
		}

		// Pads the type name left-aligned to 15 characters: IO and "x" give "[IO" followed by 13
		// spaces, "] x".
		string log = string.Format("[{0,-15}] {1}", type, _Obj.ToString());

		// Levels are tested as flags and Warning is checked first, so a value carrying both bits
		// prints as a warning.
		if ((level & CDralaviaLogLevel.Warning) == CDralaviaLogLevel.Warning)
		{
			// Editor and iPhone always use the Unity log; other platforms use it only when
			// UseUnityLog is set, else standard output with a prefix.
			if (CDralaviaAppInfo.IsInEditor() || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Debug.LogWarning(log);
			}
			else
			{
				if (UseUnityLog)
				{
					Debug.LogWarning(log);
				}
				else
				{
					Console.Out.WriteLine("WARNING: " + log);
				}
			}
		}
		else if ((level & CDralaviaLogLevel.Error) == CDralaviaLogLevel.Error)
		{
			{
				if (CDralaviaAppInfo.IsInEditor() || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					Debug.LogError(log);
				}
				else
				{
					if (UseUnityLog)
					{
						Debug.LogError(log);
					}
					else
					{
						Console.Out.WriteLine("ERROR: " + log);
					}
				}
			}
		}
	}

	public static void Log(object _Obj, CDralaviaLogType type)
	{
	}

	public static void Log(object _Obj)
	{
	}

	public static void LogError(object _Obj, CDralaviaLogType type)
	{
		Log(_Obj, type, CDralaviaLogLevel.Error);
	}

	public static void LogError(object _Obj)
	{
		// Uses the Default type, which every level allows initially.
		Log(_Obj, CDralaviaLogType.Default, CDralaviaLogLevel.Error);
	}

	public static void LogWarning(object _Obj, CDralaviaLogType type)
	{
	}

	public static void LogWarning(object _Obj)
	{
	}

	public static void LogInfo(object _Obj, CDralaviaLogType type)
	{
	}

	public static void LogInfo(object _Obj)
	{
	}

	public static void LogFatal(object _Obj, CDralaviaLogType type)
	{
	}

	public static void LogFatal(object _Obj)
	{
	}

	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			// A null or empty message is replaced by a fixed text.
			throw new AssertionFailedException("Assertion failed: " + (string.IsNullOrEmpty(message) ? "No detail message was given" : message));
		}
	}

	public static void Assert(bool condition)
	{
		Assert(condition, "");
	}

	/// <summary>
	/// Synchronized on a static method locks on the type; removing first keeps one delegate from
	/// being registered twice.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public static void AddLogEvent(OnLogDelegate _LogDelegate)
	{
		OnLogEvent -= _LogDelegate;
		OnLogEvent += _LogDelegate;
	}

	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public static void RemoveLogEvent(OnLogDelegate _LogDelegate)
	{
		OnLogEvent -= _LogDelegate;
	}
}
