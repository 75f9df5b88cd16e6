/*
 * Spawns an entity object for each cell whose content names an entity in the level's spawn table.
 * The entity's type picks its prefab from the arena mapping. The new object gets the entity data
 * and grid position, is parented to this layer and is centred on the cell.
 */
using System;
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using System.Collections.Generic;

namespace Game.Arena
{
    public class CGridEntityLayerParser : CGridLayerParser
    {
        private Dictionary<string, EntityBase> m_levelEntitiesToSpawn;

        protected override void ParseTileContent(string _content, int _row, int _column)
        {
            // Empty cells, content that matches no spawn entry, and entity types with no mapped
            // prefab are all skipped without an error.
            if (_content.NullOrEmpty()) return;

            EntityBase staticData = m_levelEntitiesToSpawn.GetValueOrNull(_content);
            if (staticData == null) { return; }

            ConcreteEntity cEntityPrefab = CArenaBuilder.Instance.ArenaEntityMapping.GetValue(staticData.Type);
            if (cEntityPrefab == null) { return; }
            ConcreteEntity concrete = cEntityPrefab.Instantiate(null);
            // Static data and grid position are assigned right after instantiation, before the
            // object is parented and placed.
            concrete.m_staticData = staticData; // assign static data to game object
            concrete.GridPos = new SGridCoord(_row, _column); // assign grid pos initially
            concrete.transform.SetParent(transform); // set parent

            // set position
            concrete.transform.position = ArenaGridHelper.GridCenterTo3DPos(_row, _column);
        }

        /// <summary>
        /// This layer needs no whole-grid pass, so the build step is empty.
        /// </summary>
        protected override void ProcessBuild(GridData gridData)
        {
        }
    }
}
