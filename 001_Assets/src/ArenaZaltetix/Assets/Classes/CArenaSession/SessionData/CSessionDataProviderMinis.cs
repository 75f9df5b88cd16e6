/*
 * Builds target lists for minis and reports mini counts. GetTargetsForMini clears the caller's
 * STargetCollection and refills it with enemy or own units that pass TryAddUnitToTargetList. For
 * ATTACK_INSTANT it then appends player-destructible entities. The count helpers read either the
 * mini phase's session counts or the persistent player data.
 */
using UnityEngine;
using Data.Arena;
using Game.Data;

//----------------------------------------------------------------------------------------------------


namespace Game.Arena
{
    public static class CSessionDataProviderMinis
    {
        public static void GetTargetsForMini(this CArenaSession _session, STargetCollection _results, CMiniData _miniData)
        {
            // The collection is cleared first so one instance can be reused across calls without
            // stale targets.
            _results.Clear();

            switch (_miniData.m_targetType)
            {
                case Game.Data.EMiniTargetType.UNIT_ENEMY:
                    // Owner argument 1 selects the AI side; the environment phase passes 0 for the
                    // player side.
                    _session.UnitController.GetCombinedLivingUnits(1).ForEach(_unit => { TryAddUnitToTargetList(_results, _unit, _miniData); });
                    break;

                case Game.Data.EMiniTargetType.UNIT_OWN:
                    // Dead units are filtered later in TryAddUnitToTargetList.
                    _session.UnitController.GetPlayerUnits(false).ForEach(_unit => { TryAddUnitToTargetList(_results, _unit, _miniData); });
                    break;
            }

            // special case for sword/attack regarding the alternative wall target
            if (_miniData.m_modifierType == Game.Data.EMiniModifierType.ATTACK_INSTANT)
            {
                // Walls are added on top of any unit targets, and they are the only targets when
                // the target type matches neither case.
                AddDestroyableWalls(_results);
            }
        }

        //------------------------------------------------------------------------------------------------


        public static int GetMiniCount(Game.Data.EMiniModifierType _type, bool _forceRealInventory)
        {
            // False reads the mini phase's count, which honours a level's mini restriction; true
            // reads the saved inventory directly.
            if (_forceRealInventory == false)
                return CArenaSession.Instance.PhaseController.ArenaMinisPhase.GetMiniCount(_type);
            
            return CZaltetixPlayerDataManager.Instance.GetMiniCount(_type);
        }

        // total possibles -> players inventory in arena session
        public static int GetTotalMiniCount()
        {
            // Always goes through the mini phase, so a level restriction caps this total.
            return CArenaSession.Instance.PhaseController.ArenaMinisPhase.GetTotalMiniCount();
        }

        private static void TryAddUnitToTargetList(STargetCollection _targets, ConcreteEntityUnit _unit, CMiniData _miniData)
        {
            // The MINI source lets an active modification on the unit, such as a shield, veto the
            // mini.
            if (!_unit.IsDead && _unit.CanUnitReceiveModifier(_miniData.m_modification, EModifierSource.MINI))
            {
                STargetDesc targetDesc = new STargetDesc();
                targetDesc.SetEntity(_unit);

                _targets.AddTarget(targetDesc);
            }
        }


        private static void AddDestroyableWalls(STargetCollection _results)
        {
            // Every entity with DestructableByPlayer is added, whatever its position.
            foreach (var entity in CArenaSession.Instance.EntityController.GetEntitiesWithProperties(EEntityProperty.DestructableByPlayer))
            {
                _results.AddTarget(STargetDesc.FromEntity(entity));
            }
        }
    }
}
