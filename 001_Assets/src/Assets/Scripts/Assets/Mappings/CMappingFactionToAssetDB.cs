/*
 * Editor-creatable mapping asset pairing each faction with its faction asset database.
 */
using static Game.CTypes;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "MappingFactionToAssetDB", menuName = "Asset Mappings/FactionToAssetDB")]
public class CMappingFactionToAssetDB : CMappingScriptableObject<EFaction, CFactionAssetDatabase>
{
}
