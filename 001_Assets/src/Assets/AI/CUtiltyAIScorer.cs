/*
 * Defines the base type for AI scorers, which turn a requested action for a unit's behaviour into
 * an integer score.
 */
using Game.Arena;

namespace Game.AI
{
    public abstract class CUtilityAIScorer : ISimpleSessionAccess
    {
        protected CUtilityAIScorer()
        {
        }

        /// <summary>
        /// Implementations return a score for the action; the special-action scorer below uses
        /// -1000 for an action that should be avoided and 0 when it has no opinion.
        /// </summary>
        public abstract int GetScore(EAIAction _requestedAction, CAIUnitBehaviour _aiBehaviour);
    }
}
