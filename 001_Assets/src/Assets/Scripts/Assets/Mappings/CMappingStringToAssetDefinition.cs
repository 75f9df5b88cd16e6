/*
 * Editor-creatable mapping asset pairing string ids with asset definitions.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "IdToAssetDefinition", menuName = "Asset Mappings/IdToAssetDefinition")]
public class CMappingStringToAssetDefinition : CMappingScriptableObject<string, CAssetDefinition>
{
}
