/*
 * Runs game actions through a sorted list of unit modifications, one at a time. Each modification
 * receives a shared input and signals that it is done through the input's completion callback,
 * which moves on to the next index. When the list runs out, the caller's final callback receives
 * the results gathered on the input. The same list also answers queries about flags, summed
 * values, whether a modifier may be received, and modifier sources, and every bind or unbind
 * raises OnModificationsChanged.
 */
using System.Collections.Generic;

namespace Game.Arena
{
    public class CUnitModificationManager
    {
        #region EVENTS

        public event System.Action OnModificationsChanged;

        #endregion

        #region MEMBERS

        private List<CUnitModification> m_modifications = new List<CUnitModification>();
        private SModificationInput m_inputCache = new SModificationInput();
        /// <summary>
        /// True while a chain started by ProcessGameAction is still running. A call made during
        /// that time counts as nested: it gets a fresh input and does not clear this flag when it
        /// finishes.
        /// </summary>
        bool m_isProcessing;

        #endregion

        #region PUBLIC API

        public void ProcessGameAction(ERequestedGameAction _action, System.Action<ERequestedGameActionResults> _continueCallBack, SGameActionPayload _payload = default(SGameActionPayload))
        {
            bool isNested = m_isProcessing;
            SModificationInput input;

            // Nested calls and UNIT_DIED build a new input instead of reusing m_inputCache, so the
            // cached input held by a running outer chain is left alone.
            if (m_isProcessing || _action == ERequestedGameAction.UNIT_DIED)
            {
                input = new SModificationInput();
            }
            else
            {
                m_inputCache.Reset();
                input = m_inputCache;
            }
            
            input.Reset();
            input.GameAction = _action;
            input.OnFinalProcessingCompleted = _continueCallBack;
            input.Payload = _payload;
            m_isProcessing = true;
            // isNested was read before the flag was set, so only the outermost call clears
            // m_isProcessing when its chain ends.
            InternalProcessGameAction(input, 0, isNested);
        }

        void InternalProcessGameAction(SModificationInput _input, int _idx, bool _isNested)
        {
            var curMod = m_modifications.GetValueOrNull(_idx);

            // A null entry ends the chain. With an empty list the final callback runs at once with
            // untouched results.
            if (curMod == null)
            {
                if (!_isNested)
                    m_isProcessing = false; 
                // The continuation is cleared before the final callback, so the input no longer
                // points at this chain's next step.
                _input.OnProcessingCompleted = null;
                _input.OnFinalProcessingCompleted.InvokeIfNotNull(_input.Results);
            }
            else
            {
                // Each step captures the next index. A modification must invoke
                // OnProcessingCompleted for the chain to go on to the next modification and reach
                // the final callback.
                System.Action onCompleteCallBack = () => InternalProcessGameAction(_input, _idx + 1, _isNested);
                _input.OnProcessingCompleted = onCompleteCallBack;
                curMod.ProcessGameAction(_input);
            }
        }

        public bool HasModificationFlag(EModificationFlags _flag)
        {
            foreach (var mod in m_modifications)
            {
                if (mod.HasFlag(_flag))
                    return true;
            }

            return false;
        }

        #endregion

        #region INTERNAL

        internal void BindModification(CUnitModification _mod)
        {
            m_modifications.Add(_mod);
            // Sorting after every add keeps the list in the order its elements define, and that
            // order is the order in which ProcessGameAction visits them.
            m_modifications.Sort();
            OnModificationsChanged.InvokeIfNotNull();
        }

        internal void UnbindModification(CUnitModification _mod)
        {
            m_modifications.Remove(_mod);
            OnModificationsChanged.InvokeIfNotNull();
        }

        /// <summary>
        /// Adds BaseValue of each modification that has the flag. For example, two ATTACK_BOOST
        /// modifications with 2 and 3 give 5; none gives 0.
        /// </summary>
        internal int GetModifierValueSum(EModificationFlags _modification)
        {
            int sum = 0;

            foreach (var mod in m_modifications)
            {
                if (mod.HasFlag(_modification))
                {
                    sum += mod.BaseValue;
                }
            }

            return sum;
        }

        /// <summary>
        /// NONE is always accepted. Otherwise a single modification that refuses is enough to
        /// return false.
        /// </summary>
        internal bool CanUnitReceiveModifier(EModificationFlags modification)
        {
            if (modification == EModificationFlags.NONE)
                return true;

            foreach (var mod in m_modifications)
            {
                if (!mod.CanUnitReceiveModification(modification))
                    return false;
            }

            return true;
        }

        internal void CopyModificationsTo(ConcreteEntityUnit _targetUnit)
        {
            foreach (var mod in m_modifications)
            {
                mod.CopyToUnit(_targetUnit);
            }
        }

        internal bool HasAnyModificationOfSource(EModifierSource _source)
        {
            foreach (var mod in m_modifications)
            {
                if (mod.ModifierSource == _source) return true;
            }

            return false;
        }
        #endregion
    }
}
