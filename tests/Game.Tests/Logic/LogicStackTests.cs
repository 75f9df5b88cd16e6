using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The logic stack of CLogicManager, as the boot registers it.
public class LogicStackTests
{
	public class RecLogic : CLogic
	{
		public static List<string> s_Log = new List<string>();
		public int m_Updates;
		/// <summary>
		/// A logic with a Scene waits for that scene to load before OnStart.
		/// </summary>
		public override void OnParams(CLogicParams _Params) { base.OnParams(_Params); if (_Params is SceneParams) Scene = (_Params as SceneParams).m_Scene; }
		public override void OnStart() { s_Log.Add("start " + Identifier); }
		public override void OnUpdate() { m_Updates++; }
		/// <summary>
		/// The result returned here goes to the parent's OnChildLogicRemoved.
		/// </summary>
		public override CLogicResult OnRemove() { s_Log.Add("remove " + Identifier); return new CLogicResult(); }
		public override void OnChildLogicRemoved(CLogicResult _Result) { s_Log.Add("child removed " + Identifier); }
		public override void OnEnd() { s_Log.Add("end " + Identifier); base.OnEnd(); }
	}
	public class RecLogic2 : RecLogic { }
	public class SceneParams : CLogicParams { public string m_Scene; }

	class Listener : ILogicManagerListener
	{
		public List<string> m_Actions = new List<string>();
		/// <summary>
		/// A null logic is logged with an empty identifier.
		/// </summary>
		public void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action) { m_Actions.Add(_Action + " " + (_Logic == null ? "" : _Logic.Identifier)); }
	}

	static CLogicParams Params(string _Id, string _Scene = null) { return new SceneParams { m_Identifier = _Id, m_Scene = _Scene }; }

	static CLogicManager Boot()
	{
		TestGame.Boot(30);
		// The log is static and shared by every test, so it is cleared after each boot.
		RecLogic.s_Log.Clear();
		return CLogicManager.Instance;
	}

	[Fact]
	public void LogicsStartOnceTheirSceneIsLoadedUpdateAndAreRemovedWithTheLogicsAboveThem()
	{
		CLogicManager lm = Boot();
		Listener listener = new Listener();
		lm.AddListener(listener);

		RecLogic a = lm.AddLogic<RecLogic>(Params("A", "SceneA"));
		EnginePlayer.Step(); // added, its scene loads
		Assert.Same(a, lm.GetLogicByIdentifier("A"));
		Assert.False(a.m_bStarted);
		EnginePlayer.Step(); // scene loaded: started and updated
		Assert.True(a.m_bStarted);
		Assert.True(a.SceneHandle.isLoaded);
		// The frame in which the logic starts also updates it once.
		Assert.Equal(1, a.m_Updates);

		// true adds B as exclusive: while it is on the stack, the logics below it are not updated.
		RecLogic b = lm.AddLogic<RecLogic2>(Params("B"), true);
		EnginePlayer.RunFrames(2);
		Assert.Equal(1, a.m_Updates); // the exclusive logic alone is updated
		Assert.Equal(2, b.m_Updates);
		Assert.Equal(1, lm.NumExclusiveLogics);

		// Removing A also removes B, which sits above it.
		lm.RemoveLogic(a);
		EnginePlayer.Step();
		Assert.Null(lm.GetLogic<RecLogic>());
		Assert.Null(lm.GetLogic<RecLogic2>());
		// Removal runs top down: B's OnRemove, then A hears of its child and removes itself; OnEnd
		// follows for both, B first.
		Assert.Equal(new[] { "start A", "start B", "remove B", "child removed A", "remove A", "end B", "end A" }, RecLogic.s_Log);
		// The listener sees ADD, START and END only; OnRemove reports nothing.
		Assert.Equal(new[] { "ADD RecLogic", "START A", "ADD RecLogic2", "START B", "END B", "END A" }, listener.m_Actions);
		EnginePlayer.Step();
		// The scene is unloaded a frame after its logic ended.
		Assert.False(SceneManager.GetSceneByName("SceneA").IsValid()); // the logic's scene is unloaded
	}

	[Fact]
	public void RemovalWaitsUntilTheLogicStartedAndSingleRemovalKeepsTheLogicsAbove()
	{
		CLogicManager lm = Boot();
		RecLogic a = lm.AddLogic<RecLogic>(Params("A", "SceneA"));
		lm.RemoveLogic(a);
		EnginePlayer.Step(); // not started yet: the removal is kept for later
		Assert.Same(a, lm.GetLogic<RecLogic>());
		EnginePlayer.RunFrames(2);
		// Once A has started, the kept removal runs.
		Assert.Null(lm.GetLogic<RecLogic>());
		Assert.Equal(new[] { "start A", "remove A", "end A" }, RecLogic.s_Log);

		RecLogic.s_Log.Clear();
		RecLogic b = lm.AddLogic<RecLogic>(Params("B"));
		RecLogic c = lm.AddLogic<RecLogic2>(Params("C"));
		EnginePlayer.Step();
		// A logic added after another becomes its child.
		Assert.Same(b, lm.GetParentLogic(c));
		lm.RemoveSingleLogic(b);
		lm.RemoveSingleLogic(b); // asked twice, removed once
		EnginePlayer.Step();
		Assert.Same(c, lm.GetLogicByIdentifier("C"));
		Assert.Null(lm.GetLogicByIdentifier("B"));
		// RemoveSingleLogic removes B alone: C keeps running and no child-removed call is made.
		Assert.Equal(new[] { "start B", "start C", "remove B", "end B" }, RecLogic.s_Log);
		// C was updated in both steps, including the one in which B was removed.
		Assert.Equal(2, c.m_Updates);
	}

	// a CBaseLogic (the demo's) adds its HUD logics through its bulk loader and goes on (OnBulkLoaderFinished) once all of them started
	[Fact]
	public void BaseLogicGoesOnOnceAllItsBulkLoadedLogicsStarted()
	{
		// The HUD scene's objects are added to the boot's, so the HUD logics can load it.
		TestGame.Boot(30, [.. SceneObjects.Boot, "Hud_Ingame"]);
		CLogicManager lm = CLogicManager.Instance;
		Game.CDemoLogic demo = lm.AddLogic<Game.CDemoLogic>(new Game.CDemoLogicParams());
		Assert.True(TestGame.RunUntil(() => lm.GetLogic<Game.CIngameHUD>() != null)); // added on the demo's start
		Assert.False(lm.GetLogic<Game.CIngameHUD>().m_bStarted); // its scene loading
		Assert.False(demo.BulkLoaderFinished);
		// Quest updates stay off until the bulk loader has finished.
		Assert.False(CQuestManager.Instance.UpdatingEnabled);

		Assert.True(TestGame.RunUntil(() => demo.BulkLoaderFinished));
		Assert.True(lm.GetLogic<Game.CIngameHUD>().m_bStarted && lm.GetLogic<Game.HudPause.CHudPause>().m_bStarted);
		Assert.True(CQuestManager.Instance.UpdatingEnabled);
	}

	[Fact]
	public void QueuedPopupsAreShownOneAfterAnother()
	{
		CLogicManager lm = Boot();
		CLogicQueueManager queue = CLogicQueueManager.Instance;
		int closed = 0;
		queue.delegatePopupLogicDeactivated += () => closed++;
		// Queued popups are added one at a time: P2 waits until P1 is removed.
		queue.QueueLogic(typeof(RecLogic), Params("P1"));
		queue.QueueLogic(typeof(RecLogic2), Params("P2"));
		EnginePlayer.RunFrames(2);
		Assert.True(queue.IsAnyPopupLogicActive());
		Assert.True(queue.IsAnyLogicQueued());
		Assert.NotNull(lm.GetLogicByIdentifier("P1"));
		Assert.Null(lm.GetLogicByIdentifier("P2"));

		lm.RemoveLogicByIdentifier("P1");
		EnginePlayer.RunFrames(2);
		// delegatePopupLogicDeactivated fires once for each popup removed.
		Assert.Equal(1, closed);
		Assert.NotNull(lm.GetLogicByIdentifier("P2"));
		// P2 was the last one queued; the queue is empty while it is still active.
		Assert.False(queue.IsAnyLogicQueued());

		lm.RemoveLogicByIdentifier("P2");
		EnginePlayer.RunFrames(2);
		Assert.Equal(2, closed);
		Assert.False(queue.IsAnyPopupLogicActive());
	}
}
