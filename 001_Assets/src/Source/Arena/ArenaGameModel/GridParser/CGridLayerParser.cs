/*
 * Base for components that turn one layer of a level's grid data into scene content, tile by tile.
 * Build stores the target container, runs the per-tile parse when enabled, and then passes the
 * same data to an optional chained parser. Clear destroys this object's children and walks the
 * same chain. Subclasses supply ParseTileContent and may replace ProcessBuild.
 */
using UnityEngine;
using Assets.GameScripts.Helpers;
using Data;
using Data.Arena;
using static Data.Arena.ArenaEvents;
using Game.Arena;
using UnityEngine.Serialization;
using Object = System.Object;
using Assets.LevelManager.LevelDataModel;
using Assets.LevelManager.EditorSharedClasses;


namespace Game.Arena
{
  public abstract class CGridLayerParser : MonoBehaviour
  {
    [SerializeField] private bool m_enabled = true;
    [SerializeField] [Tooltip("Concat parser that is based on the same layer")] private CGridLayerParser m_nextParser;

    protected abstract void ParseTileContent(string _content, int _row, int _column);

    protected GridDatasContainer GridContainer { get; private set; }

    public virtual void Build(GridData gridData, GridDatasContainer _container)
    {
      GridContainer = _container;
      if (m_enabled) {
        ProcessBuild(gridData);
      }

      // The chain continues even when this parser is disabled, so m_enabled skips only this
      // parser's own work.
      if (m_nextParser != null) {
        m_nextParser.Build(gridData, _container);
      }
    }

    protected virtual void ProcessBuild(GridData gridData)
    {
      var rowCount = GridContainer.RowCount;
      var columnCount = GridContainer.ColumnCount;
      // Visits rows first, then columns. gridData.m_rowsData must hold at least RowCount rows of
      // ColumnCount strings each.
      for (int row = 0; row < rowCount; row++) {
        for (int column = 0; column < columnCount; column++) {
          ParseTileContent(gridData.m_rowsData[row][column], row, column);
        }
      }
    }

    public virtual void Clear()
    {
      transform.DestroyAllChildren();

      if (m_nextParser != null) {
        m_nextParser.Clear();
      }
    }

    protected EntityBase GetGroundEntityForPosition(string _position)
    {
      var arenaId = CArenaBuilder.Instance.CurrentArenaId;
      var levelJsonData = LevelDataModel.Instance.GetPackageData(arenaId.m_packageId).GetLevelData(arenaId.m_arenaIdx).Contents;
      // Returns the first entity, across all timelines, that is spawned at exactly this position
      // string and replaces the ground. Spawns of other entities are passed over, and null means
      // nothing matched.
      foreach (var timeLine in levelJsonData.EventTimeLines) {
        foreach (var spawnEvent in timeLine.GetEventsOfType<EntitySpawnEvent>()) {
          if (spawnEvent.m_spawnPos.Equals(_position)) {
            var entityId = spawnEvent.RelatedEntity;
            var entity = levelJsonData.Entities.GetValueOrNull(entityId);
            if (entity != null && entity.ReplacesGround) {
              return entity;
            }
          }
        }
      }

      return null;
    }
  }
}
