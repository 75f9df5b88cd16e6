/*
 * Carries the win state, rewards, required rounds and two callbacks for a finished mission.
 */
using System;
using Game.Arena;

namespace Game
{
	public struct CMissionCompleteParams
	{
		public bool Won;
		public Action ConfirmCallback;
		public SArenaRewards Rewards;
		public int RequiredRounds;
		public Action FadeInCompleteCallback;
	}
}
