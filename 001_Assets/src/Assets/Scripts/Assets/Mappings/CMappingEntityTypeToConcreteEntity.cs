/*
 * Editor-creatable mapping asset whose keys are entity types and whose values are concrete
 * entities.
 */
using UnityEngine;
using Tools;
using Game.Arena;
using Data.Arena;

[CreateAssetMenu(fileName = "EntityTypeToConcreteEntity", menuName = "Asset Mappings/EntityTypeToConcreteEntity")]
public class CMappingEntityTypeToConcreteEntity : CMappingScriptableObject<EntityType, ConcreteEntity>
{
}
