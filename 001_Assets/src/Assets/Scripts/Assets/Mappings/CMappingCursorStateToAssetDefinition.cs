/*
 * Editor-creatable mapping asset whose keys are arena cursor modes and whose values are asset
 * definitions.
 */
using Game.Arena;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "CursorStateToAssetDefinition", menuName = "Asset Mappings/CursorStateToAssetDefinition")]
public class CMappingCursorStateToAssetDefinition : CMappingScriptableObject<CArenaCursor.EArenaCursorMode, CAssetDefinition>
{
}
