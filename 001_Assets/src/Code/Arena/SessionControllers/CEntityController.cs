/*
 * Creates, tracks, looks up and removes the arena's concrete entities, keyed by string id.
 * SpawnEntityRequest is the single spawning path: it settles the id, grid coordinate and static
 * data, then picks a factory by entity type. A successful result is registered both in this
 * controller's dictionary and with the grid controller. SpawnFakerUnit builds throwaway data for a
 * copy of an existing unit and feeds it through that same path, while DestroyEntity and
 * UnregisterEntity undo both registrations.
 */
using System.Collections.Generic;
using Data.Arena;
using static Data.Arena.ArenaEvents;
using UnityEngine;
using Assets.LevelManager.EditorSharedClasses;

namespace Game.Arena
{
    public class CEntityController : CSessionControllerBase
    {
        /// <summary>
        /// Live entities by id; ids must be unique, because Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        Dictionary<string, ConcreteEntity> m_concreteEntities;
                
        Dictionary<EntityType, CEntityFactoryBase> m_entityFactories;

        private CEntityFactoryBase m_defaultFactory;

        #region spawning

        public ConcreteEntity SpawnEntityRequest(EntitySpawnEvent _spawnEvent, EntityBase _customEntityData = null)
        {
            string id = _spawnEvent.m_entityId;
            // Events without an id get a freshly generated one of the form gen_ followed by a
            // random integer.
            if (string.IsNullOrEmpty(id))
            {
                id = GenerateEntityId();
            }

            SGridCoord gridcoord = _spawnEvent.m_gridCoord;

            // An invalid coordinate falls back to the named spawn position, which the grid
            // controller resolves to a coordinate.
            if (!gridcoord.IsValid)
            {
                string spawnPos = _spawnEvent.m_spawnPos;
                gridcoord = Session.GridController.GetPositionCoord(spawnPos);
            }

            // get the static entity class
            EntityBase entityData = _customEntityData != null ? _customEntityData : LevelData.GetEntityDataById(id);

            CEntityFactoryBase factory;
            // Types without a registered factory, meaning anything other than player, AI and faker
            // units, use the default factory.
            if (!m_entityFactories.TryGetValue(entityData.Type, out factory))
            {
                factory = m_defaultFactory;
            }

            ConcreteEntity newEntity = factory.Create(entityData, _spawnEvent, gridcoord);

            // Only a created entity is named and registered; when the factory yields nothing, that
            // result is returned without registration.
            if (newEntity)
            {
                // The GameObject name joins the static type and id; for example, an AIUnit with id
                // orc is named AIUnit_orc.
                newEntity.name = $"{newEntity.m_staticData.Type}_{newEntity.m_staticData.m_entityId}";

                m_concreteEntities.Add(id, newEntity);
                Session.GridController.RegisterEntity(id, newEntity.GridScope);
            }

            return newEntity;
        }

        public string GenerateEntityId()
        {
            string id = "";

            // Random ids are drawn until an unused one turns up. Unity's integer Range excludes
            // its upper bound, so int.MaxValue itself never appears.
            do
            {
                id = "gen_" + UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            }
            while (m_concreteEntities.ContainsKey(id));

            return id;
        }

        public List<ConcreteEntity> GetEntitiesWithProperties(EEntityProperty _property)
        {
            List<ConcreteEntity> entities = new List<ConcreteEntity>();

            foreach (var ent in m_concreteEntities)
            {
                if (ent.Value.HasProperty(_property))
                {
                    entities.Add(ent.Value);
                }
            }

            return entities;
        }

        public ConcreteEntityFakerUnit SpawnFakerUnit(string _sourceUnitId, SGridCoord _target)
        {
            ConcreteEntityUnit original = CArenaSession.Instance.EntityController.GetEntity(_sourceUnitId) as ConcreteEntityUnit;
            // create an ephimeral entity data
            FakerUnitEntity entityData = new FakerUnitEntity();
            // The static counter is read, then incremented, and it is shared by all source units.
            // For example, the first faker of unit a is a_faker_0 and the next is a_faker_1.
            entityData.m_entityId = $"{_sourceUnitId}_faker_{ConcreteEntityFakerUnit.s_fakerInstanceCount++}";
            entityData.m_copiedEntityId = _sourceUnitId;
            entityData.m_entityType = (int)EntityType.FakerUnit;
            entityData.m_direction = EDirection.None;

            // create a spawn event
            EntitySpawnEvent spw = new EntitySpawnEvent();
            spw.m_entityId = entityData.m_entityId;
            spw.m_gridCoord = _target;

            // serve data to factory
            ConcreteEntityFakerUnit actor = SpawnEntityRequest(spw, entityData) as ConcreteEntityFakerUnit;
            actor.transform.rotation = original.transform.rotation;
            return actor;
        }

        #endregion

        public void DestroyEntity(string _entityId)
        {
            ConcreteEntity entity;
            // An unknown id leaves entity null, and nothing happens.
            m_concreteEntities.TryGetValue(_entityId, out entity);
            if (entity)
            {
                UnregisterEntity(entity);
                entity.DestroyYourSelf();
            }
        }

        public void UnregisterEntity(ConcreteEntity _entity)
        {
            if (_entity)
            {
                m_concreteEntities.Remove(_entity.EntityId);
                // The grid entry is removed at the entity's current GridPos; DestroyEntity calls
                // this before DestroyYourSelf, while the entity is still readable.
                Session.GridController.UnregisterEntity(_entity.EntityId, _entity.GridPos);
            }
        }

        public ConcreteEntity GetEntity(string _entityId)
        {
            return m_concreteEntities.GetValueOrNull(_entityId);
        }

        public CEntityController()
        {
            m_concreteEntities = new Dictionary<string, ConcreteEntity>();

            m_entityFactories = new Dictionary<EntityType, CEntityFactoryBase>()
            {
                { EntityType.PlayerUnit, new CEntityFactoryPlayerUnits()},
                { EntityType.AIUnit, new CEntityFactoryAiUnits()},
                { EntityType.FakerUnit, new CEntityFactoryFakerUnits()}
            };

            // fallback as last nonexistent type
            m_defaultFactory = new CEntityFactoryDefault();
        }
    }
}
