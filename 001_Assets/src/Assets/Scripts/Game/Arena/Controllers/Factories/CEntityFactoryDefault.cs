/*
 * Spawns non-unit entities: the prefab is looked up by the entity's Type in the arena builder's
 * mapping, parented under EntitiesLayer and placed at the middle-centre of its tile.
 */
using Data.Arena;
using UnityEngine;

namespace Game.Arena
{
    public class CEntityFactoryDefault : CEntityFactoryBase
    {
        protected override ConcreteEntity DoCreate()
        {
            var prefab = CArenaBuilder.Instance.ArenaEntityMapping.GetValue(Data.Type);
            var instance = GameObjectExtensions.Instantiate(prefab);
            instance.transform.SetParent(GetParent());
            // The position is set after parenting, so the tile-centre world position is what
            // counts.
            instance.transform.position = Coords.ToWorldPos(ETileGridSnapPoint.MiddleCenter);
            return instance;
        }

        protected override string GetContainerTag()
        {
            return "EntitiesLayer";
        }
    }
}
