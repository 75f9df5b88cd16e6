/*
 * Editor-creatable mapping asset pairing grid tile states with colors.
 */
using Game.Arena;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "TileStateToColor", menuName = "Global Assets/TileStateToColor")]
public class CMappingTileStateToColor : CMappingScriptableObject<EBehaviourGridTileState, Color>
{
}
