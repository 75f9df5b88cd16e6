using System.Collections.Generic;
using Assets.LevelManager.LevelDataModel;
using Data.Arena;
using UnityEngine;

namespace Game.Arena
{
  /// <summary>
  /// Scene singleton that builds an arena: reads the level through LevelDataModel, lets the grid layer parsers
  /// (CMappingLayerToParser: layer name -> parser) create the tiles, walls and planes, and collects the entities
  /// that parsers request to spawn (traps); CEventController spawns them when the session processes the level.
  /// </summary>
  public class CArenaBuilder : MonoBehaviour
  {
    public const float TILE_SIZE = 2f;

    [SerializeField] private CMappingLayerToParser m_layerParsers;
    [SerializeField] private CMappingEntityTypeToConcreteEntity m_entityMapping;

    private readonly List<BuildTimeSpawnRequest> m_spawnRequests = new List<BuildTimeSpawnRequest>();

    public static CArenaBuilder Instance { get; private set; }

    public SArenaId CurrentArenaId { get; private set; }

    public CTypes.EFaction FactionTheme
    {
      get { return CurrentArenaId.m_theme; }
    }

    public CFactionAssetDatabase ArenaFactionAssetDB
    {
      get { return CGlobalAssetsProvider.Instance.GetFactionDatabase(FactionTheme); }
    }

    public CMappingEntityTypeToConcreteEntity ArenaEntityMapping
    {
      get { return m_entityMapping; }
    }

    public List<BuildTimeSpawnRequest> SpawnRequests
    {
      get { return m_spawnRequests; }
    }

    private void Awake()
    {
      Instance = this;
      CurrentArenaId = SArenaId.Invalid;
    }

    private void OnDestroy()
    {
      if (Instance == this) {
        Instance = null;
      }
    }

    public void Build(SArenaId _arenaId)
    {
      CurrentArenaId = _arenaId;
      m_spawnRequests.Clear();
      gameObject.SetActive(true);

      m_layerParsers.ClearAllLayers();
      m_layerParsers.ParseAllLayers(LevelDataModel.Instance.GetArenaData(_arenaId).Contents.GridDatasContainer);
    }

    public void RequestEntitySpawn(BuildTimeSpawnRequest _request)
    {
      m_spawnRequests.Add(_request);
    }

    public void HideArena()
    {
      gameObject.SetActive(false);
    }
  }
}
