/*
 * Cheat that removes all running logics and, over two one-second timers, adds the loading screen
 * and then loads the creature unlock scene.
 */
using static Game.CTypes;
using Data.Arena;
using Game.Arena;

namespace Game
{
	public class CheatActionShowCreatureUnlock : CheatActionMeta
	{
		private EFaction m_arenaFaction;
		private EUnitType m_creatureType;

		public override void Invoke()
		{
			// Starts from the invalid id and sets only its theme.
			SArenaId arenaId = SArenaId.Invalid;
			arenaId.m_theme = m_arenaFaction;

			CLogicManager.Instance.RemoveAllLogics();
			CTimerManager.Instance.AddTimer("", 1.0f, _t =>
			{
				CLogicManager.Instance.AddLogic<CLoadingScreen>();

				CTimerManager.Instance.AddTimer("", 1f, _t2 =>
				{
					CLogicStarter.LoadCreatureUnlockScene(null, "CreatureUnlock", arenaId, m_creatureType);
				});
			});
		}
	}
}
