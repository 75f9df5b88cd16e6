/*
 * Editor-creatable mapping asset whose keys are mini modifier types and whose values are asset
 * definitions.
 */
using Game.Data;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "MiniTypeToAssetDefinition", menuName = "Asset Mappings/MiniTypeToAssetDefinition")]
public class CMappingMiniTypeToAssetDefinition : CMappingScriptableObject<EMiniModifierType, CAssetDefinition>
{
}
