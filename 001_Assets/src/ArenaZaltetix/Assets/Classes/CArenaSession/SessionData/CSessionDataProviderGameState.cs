/*
 * Extension methods that read end-of-game and current-turn state from the session's unit and phase
 * controllers.
 */
using UnityEngine;

namespace Game.Arena
{
    public static class CSessionDataProviderGameState
    {
        public static bool IsGameWon(this CArenaSession _session)
        {
            // A win depends only on living AI units, so when both sides reach zero at once this
            // still reports a win.
            return _session.UnitController.GetAIUnitCount(CUnitController.EFilter.Living) <= 0;
        }


        //------------------------------------------------------------------------------------------------


        public static bool IsGameEndConditionMet(this CArenaSession _session)
        {
            int aiLiving = _session.UnitController.GetAIUnitCount(CUnitController.EFilter.Living);
            int playerLiving = _session.UnitController.GetPlayerUnitCount(CUnitController.EFilter.Living);

            // The game ends as soon as either side has no living units left.
            return aiLiving <= 0 || playerLiving <= 0;
        }


        //------------------------------------------------------------------------------------------------


        public static EBehaviourMode GetCurrentInteractionMode(this CArenaSession _session)
        {
            CPhase phase = _session.PhaseController.CurrentPhase;
            // Without a current phase no interaction is possible, so None is reported.
            if (phase == null)
                return EBehaviourMode.None;

            return phase.InteractionMode;
        }

        public static ConcreteEntityUnit GetCurrentActiveUnit(this CArenaSession _session)
        {
            CPhase phase = _session.PhaseController.CurrentPhase;

            // Only the creature phase has an acting unit; every other phase type yields null.
            if (phase is CPhaseCreatureActions)
                return (phase as CPhaseCreatureActions).GetCurrentUnit();

            return null;
        }
    }
}
