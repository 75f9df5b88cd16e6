/*
 * Extension methods on CArenaSession find which entity stands on a grid tile for attack targeting.
 * Both walk the entity ids the grid controller lists for the tile, resolve each through the entity
 * controller, and return the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;
using Data.Arena;
using Assets.LevelManager.EditorSharedClasses;

//----------------------------------------------------------------------------------------------------


namespace Game.Arena
{
    public static class CSessionDataProviderAttack
    {
        public static ConcreteEntityUnit GetEnemyUnitOnPosition(this CArenaSession _session, SGridCoord _pos)
        {
            // True while the player acts, so an enemy is a unit whose IsPlayerUnit differs from
            // it. During an AI turn, player units count as the enemies.
            bool isEnemyPlayerUnit = _session.PhaseController.IsPlayersTurn();

            List<string> entityIdsOnTile = _session.GridController.GetEntityIds(_pos, false);
            for (int i = 0; i < entityIdsOnTile.Count; ++i)
            {
                string id = entityIdsOnTile[i];

                ConcreteEntity ent = _session.EntityController.GetEntity(id);
                // The first matching unit in the grid controller's order wins, and any further
                // units on the tile are ignored.
                if (ent is ConcreteEntityUnit && (ent as ConcreteEntityUnit).IsPlayerUnit != isEnemyPlayerUnit)
                    return ent as ConcreteEntityUnit;
            }

            return null;
        }

        //------------------------------------------------------------------------------------------------


        public static ConcreteEntity GetUnitOnPosition(this CArenaSession _session, SGridCoord _pos, bool _includeDestructables)
        {
            List<string> entityIdsOnTile = _session.GridController.GetEntityIds(_pos, false);
            for (int i = 0; i < entityIdsOnTile.Count; ++i)
            {
                string id = entityIdsOnTile[i];

                ConcreteEntity ent = _session.EntityController.GetEntity(id);
                // Units match whichever side they belong to. Non-unit entities match only when
                // _includeDestructables is set and they carry DestructableByPlayer.
                if (ent is ConcreteEntityUnit || (_includeDestructables && ent.HasProperty(EEntityProperty.DestructableByPlayer)))
                    return ent;
            }

            return null;
        }
    }
}
