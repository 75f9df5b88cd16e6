/*
 * Registers the internal trophy manager through AddManager by reflection, then checks that it
 * becomes the static Instance, that each achievement type maps to its own number, that only an
 * error return code is logged, and that removal clears Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.Trophy;
using Sony.NP;
using Xunit;

namespace Game.Tests.Tools
{
	// CPS4TrophyManager (internal) as a manager on the Sony stand-in, a machine without the PSN service
	public class TrophyTests
	{
		[Fact]
		public void TrophyManagerRunsWithoutPsnAndLogsItsErrorAnswers()
		{
			TestGame.Reset();
			Type type = typeof(CAchievement).Assembly.GetType("Game.Trophy.CPS4TrophyManager");
			// AddManager<T> is closed over the type at run time because the test cannot name the
			// internal type.
			object trophies = typeof(CDralaviaMasterManager).GetMethod("AddManager").MakeGenericMethod(type).Invoke(CDralaviaMasterManager.Instance, new object[] { "TrophyManager" });
			Assert.Same(trophies, type.GetProperty("Instance").GetValue(null));
			Dictionary<CAchievement.EType, int> mapping = (Dictionary<CAchievement.EType, int>)type.GetField("AchievementTrophyMapping").GetValue(trophies);
			// The upper bound is exclusive, so ACHIEVEMENT_MAX itself needs no entry.
			for (CAchievement.EType t = CAchievement.EType.TROP000; t < CAchievement.EType.ACHIEVEMENT_MAX; t++)
				Assert.Equal((int)t, mapping[t]);

			MethodInfo logIfError = type.GetMethod("LogIfReturnCodeIsError", BindingFlags.NonPublic | BindingFlags.Instance);
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			// The finally restores the console even if an Invoke throws, so output from later
			// tests still reaches the console.
			Console.SetOut(log);
			try
			{
				logIfError.Invoke(trophies, new object[] { "unlock", new ResponseBase(), FunctionTypes.TrophyUnlock });
				// Return code 0 logs nothing, so the captured text holds only the unlock line.
				logIfError.Invoke(trophies, new object[] { "register", new ResponseBase { ReturnCode = 0 }, FunctionTypes.TrophyRegisterTrophyPack });
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Equal("[CPS4TrophyManager] [Error] Error during unlock: TrophyUnlock returned 0x80550001 (PSN service not available)" + Environment.NewLine, log.ToString());

			Assert.True(CDralaviaMasterManager.Instance.RemoveManager("TrophyManager"));
			Assert.Null(type.GetProperty("Instance").GetValue(null));
		}
	}
}
