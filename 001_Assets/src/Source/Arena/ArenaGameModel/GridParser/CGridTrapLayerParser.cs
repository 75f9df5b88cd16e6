/*
 * Requests a moving-trap entity spawn on every grid cell whose content is exactly "trap", but only
 * in play mode.
 */
using Assets.GameScripts.Helpers;
using Assets.LevelManager.EditorSharedClasses;
using Data;
using Data.Arena;
using Game.Arena;
using UnityEngine;

namespace Game.Arena
{
  public class CGridTrapLayerParser : CGridLayerParser
  {
    protected override void ParseTileContent(string _content, int _row, int _column)
    {
      if (!_content.Equals("trap"))
        return;

      // Each trap gets the MovingTrap type and an id built from its row and column, and is then
      // queued with CArenaBuilder at that cell.
      var mov = new MovingTrapEntity();
      mov.m_entityType = (int)EntityType.MovingTrap;
      mov.m_entityId = "trap_{0}_{1}".ReplaceTags(_row, _column);

      var data = new BuildTimeSpawnRequest
      {
        EntityData = mov,
        SpawnPosition = new SGridCoord(_row, _column),
      };

      CArenaBuilder.Instance.RequestEntitySpawn(data);
    }

    protected override void ProcessBuild(GridData gridData)
    {
      // Outside play mode no traps are requested, although Build still passes the data to any
      // chained parser.
      if (Application.isPlaying)
        base.ProcessBuild(gridData);
    }
  }
}
