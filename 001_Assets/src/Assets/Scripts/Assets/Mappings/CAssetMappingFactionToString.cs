/*
 * Asset mapping each faction to a string, with a flag that chooses which faction is used for the
 * lookup.
 */
using UnityEngine;

namespace Game.Tools.AssetMappings
{
    [CreateAssetMenu(fileName = "FactionToString", menuName = "Asset Mappings/FactionToString")]
    public class CAssetMappingFactionToString : global::Tools.CMappingScriptableObject<CTypes.EFaction, string>
    {
        [Tooltip("use the faction of the target unit instead of the arena's faction theme")]
        public bool m_useUnitFaction;
    }
}
