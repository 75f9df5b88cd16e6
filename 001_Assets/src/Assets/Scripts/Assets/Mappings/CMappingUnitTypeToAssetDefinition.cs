/*
 * Editor-creatable mapping asset whose keys are unit types and whose values are asset definitions
 * for them.
 */
using static Game.CTypes;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "UnitTypeToAssetDefinition", menuName = "Asset Mappings/UnitTypeToAssetDefinition")]
public class CMappingUnitTypeToAssetDefinition : CMappingScriptableObject<EUnitType, CAssetDefinition>
{
}
