/*
 * Runs the creature turns of one round. Initialize builds a queue that alternates player and AI
 * units and creates both unit behaviours, passing each ProcessTurnQueue as its callback. Execute
 * starts the queue at index 0. ProcessTurnQueue hands the next ready unit to the matching
 * behaviour, and each callback into ProcessTurnQueue moves on to the next unit. The phase
 * completes once the index runs past the end. The queue is built only in Initialize, so every
 * round uses the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Game.Arena
{
    //----------------------------------------------------------------------------------------------------


    public class CPhaseCreatureActions : CPhase
    {
        //
        // members
        //

        private List<ConcreteEntityUnit> m_turnQueue = new List<ConcreteEntityUnit>();
        /// <summary>
        /// -1 while the phase is not running; Execute sets it to 0, and it always points to the
        /// next unit to process.
        /// </summary>
        private int m_turnIdx = -1;

        private CAIUnitBehaviour m_aiBehaviour;
        private CPlayerUnitBehaviour m_playerBehaviour;
        /// <summary>
        /// Null between unit turns, which makes GetCurrentUnit return null.
        /// </summary>
        private CUnitBehaviour m_currentUnitBehaviour;


        //
        // private properties
        //

        private int TurnIdx
        {
            get { return m_turnIdx; }
            set { m_turnIdx = value; }
        }

        private CUnitController UnitController { get { return CArenaSession.Instance.UnitController;} }


        //
        // data init
        //

        public CPhaseCreatureActions(IQueueProcessor _phaseProcessor)
            : base(_phaseProcessor)
        { }

        public override void Initialize()
        {
            base.Initialize();

            // initialize turn queue
            ExtractTurnQueue();

            // initialize unit behaviours
            m_aiBehaviour = new CAIUnitBehaviour(ProcessTurnQueue);
            // ProcessTurnQueue is passed in so a behaviour can resume the queue once its unit is
            // done.
            m_playerBehaviour = new CPlayerUnitBehaviour(ProcessTurnQueue);
        }


        //
        // CPhase implementation
        //


        internal override CTypes.EPhaseType PhaseType { get { return CTypes.EPhaseType.CREATURES; } }
        internal override EBehaviourMode InteractionMode
        {
            get
            {
                // Only a player turn exposes an interaction mode; AI turns report None.
                if (!IsPlayersTurn())
                    return EBehaviourMode.None;

                return m_playerBehaviour.Mode;
            }
        }

        internal override void Execute(int _round)
        {
            base.Execute(_round);
            
            // Only the index is reset each round; the queue itself is not rebuilt.
            TurnIdx = 0;
            ProcessTurnQueue();
        }


        //
        // private methods
        //

        private void ProcessTurnQueue()
        {
            // Both behaviours are reset before every step so no state from the previous unit
            // remains.
            m_aiBehaviour.Reset();
            m_playerBehaviour.Reset();
            m_currentUnitBehaviour = null;


            // if we reached the end of the queue, end this phase
            if (TurnIdx >= m_turnQueue.Count)
            {
                // -1 marks that the queue has finished for this round.
                TurnIdx = -1;
                CompletePhase();
                return;
            }

            
            // fetch next entity from queue
            ConcreteEntityUnit actionEnt = m_turnQueue[TurnIdx];

            // entity is free to f othe actions it wants, let it do its stuff now
            ++TurnIdx;

            // A unit that is not ready is skipped by recursing at once, one call deeper for each
            // such unit in a row.
            if (actionEnt.ReadyForTurn)
            {
                // AIUnit logic
                if (actionEnt is ConcreteEntityAIUnit)
                {
                    m_aiBehaviour.HandleUnit(actionEnt);
                    m_currentUnitBehaviour = m_aiBehaviour;

                    // Dispatched after HandleUnit, so listeners see the new current unit.
                    INGAME_EVENT.GAME_TURN_PROGRESSED.Dispatch();
                }
                // PlayerUnit logic
                else if (actionEnt is ConcreteEntityPlayerUnit)
                {
                    m_playerBehaviour.HandleUnit(actionEnt);
                    m_currentUnitBehaviour = m_playerBehaviour;

                    INGAME_EVENT.GAME_TURN_PROGRESSED.Dispatch();
                }
            }
            else
            {
                ProcessTurnQueue();
            }
        }

        private void ExtractTurnQueue()
        {
            m_turnQueue.Clear();

            // Each pass appends one player unit and then one AI unit while either list still has
            // any. The sides therefore alternate, with the rest of the longer side at the end.
            List<ConcreteEntityPlayerUnit> playerUnitRemainder = UnitController.GetPlayerUnits(true);
            List<ConcreteEntityAIUnit> aiUnitRemainder = UnitController.GetAIUnits(true); 

            while(playerUnitRemainder.Count > 0 || aiUnitRemainder.Count > 0)
            {
                if(playerUnitRemainder.Count > 0)
                {
                    m_turnQueue.Add(playerUnitRemainder.Shift());
                }

                if(aiUnitRemainder.Count > 0)
                {
                    m_turnQueue.Add(aiUnitRemainder.Shift());
                }
            }
        }


        //
        // public methods
        //

        public List<ConcreteEntityUnit> GetTurnQueue(bool _asCopy)
        {
            // Without a copy the caller receives the live queue, and any changes it makes alter
            // the turn order.
            if (!_asCopy)
                return m_turnQueue;

            return new List<ConcreteEntityUnit>(m_turnQueue);
        }

        internal override bool IsPlayersTurn()
        {
            // A player turn lasts exactly as long as the player behaviour is running.
            return m_playerBehaviour.IsRunning;
        }

        public ConcreteEntityUnit GetCurrentUnit()
        {
            if (m_currentUnitBehaviour == null)
                return null;

            return m_currentUnitBehaviour.CurrentUnit;
        }
    }
}
