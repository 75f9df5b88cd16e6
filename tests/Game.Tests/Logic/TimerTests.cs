/*
 * Checks that the timer manager fires frame-count, scaled-second, TimeSpan and absolute-date
 * timers on the frame they fall due, that a callback can re-arm its own timer, and that removed
 * timers never fire. Each test boots the game afresh, drives frames through EnginePlayer and reads
 * the results from a list or counters that the callbacks fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// CTimerManager, as the boot registers it (updated once a frame by the master manager).
public class TimerTests
{
	[Fact]
	public void FrameSecondAndDateTimersCallBackOnTime()
	{
		TestGame.Boot(30);
		CTimerManager timers = CTimerManager.Instance;
		List<string> fired = new List<string>();
		timers.AddWaitForUpdates("frames", 3, _t => fired.Add("frames"));
		timers.AddTimer("seconds", 0.1f, _t => fired.Add("seconds"));
		timers.AddTimer("span", TimeSpan.FromSeconds(0.2), _t => fired.Add("span"));
		timers.AddTimerAbsolut("date", DateTime.UtcNow.AddMilliseconds(300), _t => fired.Add(_t.m_Identifier));

		EnginePlayer.RunFrames(2);
		Assert.Empty(fired);
		// On the third frame the three-frame wait falls due, while 0.1 s is still six frames away.
		EnginePlayer.Step();
		Assert.Equal(new[] { "frames" }, fired);
		EnginePlayer.RunFrames(4); // 7 frames of 1/60 s
		Assert.Equal(new[] { "frames", "seconds" }, fired);
		// Thirteen frames in total pass 0.2 s, which is twelve frames at 1/60 s, so the TimeSpan
		// timer fires here.
		EnginePlayer.RunFrames(6);
		Assert.Equal(new[] { "frames", "seconds", "span" }, fired);
		// The date timer is set against the wall clock, not frame time, so the test sleeps real
		// time before it runs more frames.
		System.Threading.Thread.Sleep(350);
		EnginePlayer.RunFrames(30);
		Assert.Equal(new[] { "frames", "seconds", "span", "date" }, fired);
	}

	[Fact]
	public void TimersRepeatFromTheirCallbackAndCanBeRemoved()
	{
		TestGame.Boot(30);
		CTimerManager timers = CTimerManager.Instance;
		int repeats = 0, removed = 0, paused = 0;
		// The callback re-arms its own timer only while the count is below three, so the third
		// call ends the chain.
		timers.AddWaitForUpdates("repeat", 1, _t => { if (++repeats < 3) _t.RepeatAfterUpdates(2); });
		CTimerManager.STimer gone = timers.AddWaitForUpdates("gone", 2, _t => removed++);
		timers.AddWaitForUpdates("byName", 2, _t => removed++);
		Assert.True(timers.RemoveTimerByIdentifier("byName"));
		Assert.False(timers.RemoveTimerByIdentifier("nobody"));
		timers.RemoveTimer(gone);
		EnginePlayer.RunFrames(20);
		Assert.Equal(3, repeats); // frames 1, 3 and 5, then not again
		Assert.Equal(0, removed);

		// second timers run on scaled time: a paused game (time scale 0) holds them
		timers.AddTimer("paused", 0.05f, _t => paused++);
		Time.timeScale = 0f;
		EnginePlayer.RunFrames(10);
		Assert.Equal(0, paused);
		Time.timeScale = 1f;
		EnginePlayer.RunFrames(10);
		Assert.Equal(1, paused);
	}
}
