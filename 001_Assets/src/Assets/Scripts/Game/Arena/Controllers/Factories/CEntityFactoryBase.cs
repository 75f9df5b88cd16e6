/*
 * Template for spawning arena entities. Create stores the data, coordinates and spawn event in
 * properties, and subclasses read them inside DoCreate. If DoCreate returns an entity, its static
 * data and grid position are stamped before the OnEntityCreationCompleted hook runs. Overrides of
 * that hook call the base so that the animation listener is attached.
 */
using Data.Arena;
using UnityEngine;

namespace Game.Arena
{
    public abstract class CEntityFactoryBase
    {
        protected EntityBase Data { get; set; }
        protected SGridCoord Coords { get; set; }
        protected ArenaEvents.EntitySpawnEvent Event { get; set; }

        protected abstract string GetContainerTag();
        protected abstract ConcreteEntity DoCreate();

        public ConcreteEntity Create(EntityBase _data, ArenaEvents.EntitySpawnEvent _spawnEvent, SGridCoord _coords)
        {
            Data = _data;
            Coords = _coords;
            Event = _spawnEvent;

            var entity = DoCreate();

            // DoCreate may return null, as the player factory does past its deck. In that case no
            // hook runs and null is returned.
            if (entity)
            {
                entity.m_staticData = _data;
                entity.GridPos = _coords;
                OnEntityCreationCompleted(entity);
            }

            return entity;
        }

        protected Transform GetParent()
        {
            // A GameObject with the subclass's container tag must exist in the scene; otherwise
            // reading transform on the missing object throws.
            return GameObject.FindGameObjectWithTag(GetContainerTag()).transform;
        }

        protected virtual void OnEntityCreationCompleted(ConcreteEntity _entity)
        {
            TryAddAnimationEventPlugin(_entity);
        }

        void TryAddAnimationEventPlugin(ConcreteEntity _entity)
        {
            // Takes the first Animator on the entity or its children. Without one, no listener is
            // attached and AnimationActionListener is left unchanged.
            var anim = _entity.transform.GetComponentInChildren<Animator>();

            if (anim)
            {
                var listener = anim.gameObject.GetOrAddComponent<CPluginAnimationActionListener>();
                _entity.AnimationActionListener = listener;
            }
        }
    }
}
