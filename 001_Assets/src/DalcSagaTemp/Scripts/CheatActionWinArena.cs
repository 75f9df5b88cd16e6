/*
 * Cheat that calls CompleteGameInstant(true) on the running arena session's phase controller, or
 * logs an error when there is no session.
 */
using Game.Arena;

namespace Game
{
    public class CheatActionWinArena : CheatActionMeta
    {
        public override void Invoke()
        {
            if (CArenaSession.Instance != null)
            {
                CArenaSession.Instance.PhaseController.CompleteGameInstant(true);
            }
            else
            {
                Game.StringExtensions.LogError("no game active");   
            }
        }
    }
}
