using Game;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootRegistersTheManagersAndLoadsTheData()
	{
		TestGame.Boot(30);

		foreach (System.Type type in new[] { typeof(CLogicManager), typeof(CLogicQueueManager), typeof(CTimerManager), typeof(CStaticDataManager),
			typeof(CAudioManager), typeof(Game.Sound.CSoundManager), typeof(CSaveDataManager), typeof(COverviewManager), typeof(CPlayerManager),
			typeof(CZaltetixPlayerDataManager), typeof(CCreatureShoutsManager), typeof(CTutorialManager), typeof(CLanguageManager), typeof(CQuestManager) })
			Assert.Contains(CDralaviaMasterManager.Instance.Managers, _entry => _entry.m_Manager.GetType() == type);
		Assert.NotNull(CLogicManager.Instance.GetLogic<CEntityShotLogic>());
		Assert.True(CLanguageManager.Instance.IsInitDone);
		Assert.Equal(CStaticDataManager.Instance.GetInt("TargetFrameRate"), UnityEngine.Application.targetFrameRate);
		Assert.NotNull(CLogicManager.Instance.GetLogic<CLoadingScreen>());
	}
}
