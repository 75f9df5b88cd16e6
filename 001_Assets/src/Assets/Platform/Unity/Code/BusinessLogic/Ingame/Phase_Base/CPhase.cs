/*
 * Base class for arena phases, which an IQueueProcessor runs one after another. Execute announces
 * the start on PHASE_STARTED. Each subclass later calls CompletePhase, which dispatches
 * PHASE_COMPLETED and hands control back through OnStepCompleted. A single static event parameter
 * object is shared by every phase instance.
 */
using UnityEngine;
using Cinemachine;
using Data.Arena;
using Game.Data;
using Game.Sound;
using Rewired;

namespace Game.Arena
{
    //----------------------------------------------------------------------------------------------------

    public class CEventBusParamsPhase : CEventBusParams
    {
        /// <summary>
        /// Payload for the phase start and completion events: the phase type and the round it runs
        /// in.
        /// </summary>
        public CTypes.EPhaseType PhaseType;
        public int Round;
    }


    //----------------------------------------------------------------------------------------------------


    public abstract class CPhase : ISimpleSessionAccess
    {
        //
        // static members
        //

        private static CEventBusParamsPhase m_eventPhaseCache = new CEventBusParamsPhase();


        //
        // members
        //

        protected bool m_disposed;


        /// <summary>
        /// Notified when this phase finishes so it can advance to the next step.
        /// </summary>
        private IQueueProcessor m_phaseProcessor;


        //
        // abstract interface
        //

        internal abstract bool IsPlayersTurn();


        //
        // public properties
        //

        internal abstract CTypes.EPhaseType PhaseType { get; }
        internal abstract EBehaviourMode InteractionMode { get; }

        protected int CurrentRound { get; private set; }


        //
        // data init
        //

        public CPhase(IQueueProcessor _phaseProcessor)
        {
            m_phaseProcessor = _phaseProcessor;
        }

        public virtual void Initialize() { }
        /// <summary>
        /// Disposing only sets the flag; nothing else is released here.
        /// </summary>
        internal virtual void Dispose() { m_disposed = true; }


        //
        // virtuals
        //

        internal virtual void Execute(int _round)
        {
            m_eventPhaseCache.PhaseType = PhaseType;
            m_eventPhaseCache.Round = _round;
            // Subclasses call base.Execute first, so the start event goes out before their own
            // work begins.
            INGAME_EVENT.PHASE_STARTED.Dispatch(m_eventPhaseCache);
        }

        protected virtual void CompletePhase()
        {
            INGAME_EVENT.PHASE_COMPLETED.Dispatch(m_eventPhaseCache);

            // The event is dispatched before the processor is told, so listeners hear of the
            // completion before OnStepCompleted runs.
            m_phaseProcessor.OnStepCompleted(this);
        }
    }
}
