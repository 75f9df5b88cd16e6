/*
 * Maps modification flags to UI Image components and adds no behaviour.
 */
using Game.Arena;
using Tools;
using UnityEngine.UI;
public class CMappingModificationToComponent : CMappingToMonoBehaviour<EModificationFlags, Image>
{
}
