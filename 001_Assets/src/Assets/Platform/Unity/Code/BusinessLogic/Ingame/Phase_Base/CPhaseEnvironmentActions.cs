/*
 * Moves environment traps once per round. Initialize caches the environment entities and the
 * presentation distance. Execute picks a random target for each trap, prepares the move, and sorts
 * the traps into instant and presented movers. Instant movers move at once. Presented movers move
 * one at a time through the action controller, each completion starting the next. With no
 * presented movers the phase completes after a 3-second timer; otherwise it completes after the
 * last presented mover. The temporary lists are static and shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Data.Arena;

namespace Game.Arena
{
    //----------------------------------------------------------------------------------------------------


    public class CPhaseEnvironmentActions : CPhase
    {
        //
        // static members
        //

        private static List<ConcreteEntityMovingTrap> s_instantMoversTmp = new List<ConcreteEntityMovingTrap>();
        /// <summary>
        /// Reused on every Execute and cleared at its start.
        /// </summary>
        private static List<ConcreteEntityMovingTrap> s_presentedMoversTmp = new List<ConcreteEntityMovingTrap>();


        //
        // members
        //

        private int m_presentationDistance;
        /// <summary>
        /// Replaced in Initialize by the list of entities with EnvironmentPhaseEntity.
        /// </summary>
        List<ConcreteEntity> m_traps = new List<ConcreteEntity>(8);
        /// <summary>
        /// Index of the next presented mover to start.
        /// </summary>
        int m_activeTrapPointer;
        ConcreteEntityMovingTrap m_nextMovingTrap;


        //
        // data init
        //

        public CPhaseEnvironmentActions(IQueueProcessor _phaseProcessor)
            : base(_phaseProcessor)
        { }


        //
        // CPhase implementation
        //

        internal override CTypes.EPhaseType PhaseType { get { return CTypes.EPhaseType.ENVIRONMENT; } }
        internal override EBehaviourMode InteractionMode { get { return EBehaviourMode.None; } }

        #region protected methods

        public override void Initialize()
        {
            base.Initialize();

            m_traps = CSimpleSessionAccessProvider.EntityController(this).GetEntitiesWithProperties(EEntityProperty.EnvironmentPhaseEntity);
            // Compared against ArenaGridHelper.CalcDistanceCost to decide whether a move is shown.
            m_presentationDistance = CStaticDataManager.Instance.GetInt("TrapPresentationDistance");
        }

        internal override void Execute(int _round)
        {
            base.Execute(_round);

            m_activeTrapPointer = 0;
            s_instantMoversTmp.Clear();
            s_presentedMoversTmp.Clear();
            // Clears earlier prepared movements before this round prepares new ones.
            ConcreteEntityMovingTrap.ResetPreparedMovements();

            // Owner 0 selects the player side's living units.
            List<ConcreteEntityUnit> playerUnits = CSimpleSessionAccessProvider.UnitController(this).GetCombinedLivingUnits(0);

            foreach (ConcreteEntity entity in m_traps)
            {
                ConcreteEntityMovingTrap mover = entity as ConcreteEntityMovingTrap;
                SGridCoord moveTarget = mover.GetNextRandomMoveTarget();
                // A trap without a valid target stays put and joins neither list.
                if (moveTarget.IsValid)
                {
                    mover.PrepareMovementTo(moveTarget);

                    // for now, presentation means the animation is played
                    bool presentationForced = CSimpleSessionAccessProvider.GridController(this).GetEntityOfType<ConcreteEntityUnit>(moveTarget);
                    // Set when any living player unit lies within the presentation distance of the
                    // target.
                    bool presentationDistance = HasPlayerUnitInPresentationDistance(moveTarget, playerUnits);

                    // Example: with a presentation distance of 3, a target at cost 2 from a player
                    // unit is presented, and one at cost 5 moves instantly unless a unit stands on
                    // the tile.
                    if(presentationForced || presentationDistance)
                    {
                        s_presentedMoversTmp.Add(mover);
                    }
                    else
                    {
                        s_instantMoversTmp.Add(mover);
                    }
                }
            }

            // move silent movers just as they are and let the phase
            // time run until they reached their target (the phase timer for the
            // soundless traps is set inside MoveToPreparedTarget()
            ProcessInstantMovers();

            //if all movers where direct, stop now
            if(s_presentedMoversTmp.Count == 0)
            {
                // A fixed 3-second wait lets the silent movers finish before the phase ends.
                CTimerManager.Instance.AddTimer(string.Empty, 3.0f, t => 
                {
                    CompletePhase();
                });
            }
            else
            {
                // start procession presented movers
                ProcessPresentedMovers();
            }

            // No interaction mode is bound during this phase.
            CSimpleSessionAccessProvider.UIController(this).BindToBehaviourMode(null);
        }


        private void ProcessPresentedMovers()
        {
            // end if we are at the end of the queue
            if (m_activeTrapPointer >= s_presentedMoversTmp.Count)
            {
                m_nextMovingTrap = null;

                CompletePhase();
                return;
            }

            // valid mover -> move it and let phase logic continue asap
            m_nextMovingTrap = s_presentedMoversTmp[m_activeTrapPointer++];

            // Each action's completion calls back here, which chains the presented movers and ends
            // with CompletePhase.
            CSimpleSessionAccessProvider.ActionController(this).RequestMoveTrapAction(m_nextMovingTrap).Process(() => { ProcessPresentedMovers(); });
        }


        private void ProcessInstantMovers()
        {
            foreach (var mover in s_instantMoversTmp)
            {
                mover.MoveToPreparedTarget(null);
            }
        }

        private bool HasPlayerUnitInPresentationDistance(SGridCoord _moveTarget, List<ConcreteEntityUnit> _playerUnits)
        {
            // brute force, but maximum count is low
            foreach (ConcreteEntityUnit unit in _playerUnits)
            {
                // Returns on the first unit within range; an empty unit list gives false.
                if (ArenaGridHelper.CalcDistanceCost(_moveTarget, unit.GridPos) <= m_presentationDistance)
                    return true;
            }

            return false;
        }

        protected override void CompletePhase()
        {
            base.CompletePhase();
        }

        #endregion

        /// <summary>
        /// Public way to finish the phase from outside, through the same CompletePhase path.
        /// </summary>
        public void EndPhase()
        {
            CompletePhase();
        }

        internal override bool IsPlayersTurn() { return false; }
    }
}
