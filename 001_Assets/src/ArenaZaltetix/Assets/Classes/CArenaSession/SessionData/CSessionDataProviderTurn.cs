/*
 * Builds turn descriptors that describe whose turn it is now and what comes next. GetCurrentTurn
 * maps the current phase to a turn type and, in the creature phase, adds the acting unit's entity
 * id. GetTurnList lists the creature turn queue in its order. It then appends a mini entry and a
 * trap entry when those phases exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Arena
{
    public static class CSessionDataProviderTurn
    {
        public static TurnDescriptor GetCurrentTurn(this CArenaSession _session)
        {
            // These defaults remain for any phase type the switch does not handle, for example
            // FINISH.
            TurnDescriptor desc = new TurnDescriptor() {m_turnType = CTypes.ETurnType.NONE, m_entityId = string.Empty};

            CPhase phase = _session.PhaseController.CurrentPhase;
            
            switch(phase.PhaseType)
            {
                case CTypes.EPhaseType.MINIS:
                    desc.m_turnType = CTypes.ETurnType.MINIS;
                    break;
                case CTypes.EPhaseType.ENVIRONMENT:
                    desc.m_turnType = CTypes.ETurnType.TRAPS;
                    break;
                case CTypes.EPhaseType.CREATURES:
                    ConcreteEntityUnit unit = ((phase as CPhaseCreatureActions).GetCurrentUnit());
                    // Between two unit turns no unit is current, so the result is NONE with an
                    // empty id.
                    desc.m_turnType = unit == null ? CTypes.ETurnType.NONE : (unit.IsPlayerUnit ? CTypes.ETurnType.CREATURE_OWN : CTypes.ETurnType.CREATURE_ENEMY);
                    desc.m_entityId = unit == null ? string.Empty : unit.m_staticData.m_entityId;
                    break;
            }

            return desc;
        }


        public static List<TurnDescriptor> GetTurnList(this CArenaSession _session)
        {
            List<TurnDescriptor> turns = new List<TurnDescriptor>();

            // The live queue is read without copying and is not modified here. No death or
            // ReadyForTurn filter is applied, so every queued unit is listed.
            List<ConcreteEntityUnit> units = _session.PhaseController.ArenaCreaturesPhase.GetTurnQueue(false);
            for(int i=0; i < units.Count; ++i)
            {
                ConcreteEntityUnit unit = units[i];
                // The side is decided by the runtime type here rather than by IsPlayerUnit as in
                // GetCurrentTurn.
                bool isPlayer = unit is ConcreteEntityPlayerUnit;

                turns.Add(new TurnDescriptor() { m_turnType = isPlayer ? CTypes.ETurnType.CREATURE_OWN : CTypes.ETurnType.CREATURE_ENEMY, m_entityId = unit.m_staticData.m_entityId });
            }

            // The mini and trap entries always follow all creature entries, with the mini entry
            // first.
            if(_session.PhaseController.HasMiniPhase)
            {
                turns.Add(new TurnDescriptor() {m_turnType = CTypes.ETurnType.MINIS, m_entityId = string.Empty});
            }

            if (_session.PhaseController.HasEnvironmentPhase)
            {
                turns.Add(new TurnDescriptor() {m_turnType = CTypes.ETurnType.TRAPS, m_entityId = string.Empty});
            }

            return turns;
        }
    }
}
