/*
 * Per-faction bundle of asset definitions configured in the editor: terrain pieces, unit visuals
 * keyed by unit type, a turn-entry UI element, mini visuals keyed by mini modifier type, a robot,
 * and a lighting scene path. It holds data only and has no behaviour.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "FactionAssetDB", menuName = "AssetDatabases/Faction")]
public class CFactionAssetDatabase : ScriptableObject
{
    // terrain
    public CAssetDefinition             m_walls;
    public CAssetDefinition             m_bridgeWalls;
    public CAssetDefinition             m_corners;
    public CAssetDefinition             m_floorTiles;

    // player
    public CMappingUnitTypeToAssetDefinition
                                        m_units;

    // UI
    public CAssetDefinition             m_UITurnEntry;
    
    // misc
    public CMappingMiniTypeToAssetDefinition
                                        m_minis;
    public CAssetDefinition             m_robot;

    /// <summary>
    /// FormerlySerializedAs makes assets saved under the old field name load their value into this
    /// field.
    /// </summary>
    [Tooltip("Path to the scene that will be loaded and set active in the arena")]
    [FormerlySerializedAs("m_lightingSceneName")]
    public string                       m_lightingScenePath;
}
