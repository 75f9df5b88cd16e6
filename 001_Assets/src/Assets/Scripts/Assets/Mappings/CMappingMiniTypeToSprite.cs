/*
 * Editor-creatable mapping asset pairing mini modifier types with sprites.
 */
using Game.Data;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "MiniTypeToSprite", menuName = "Asset Mappings/MiniTypeToSprite")]
public class CMappingMiniTypeToSprite : CMappingScriptableObject<EMiniModifierType, Sprite>
{
}
