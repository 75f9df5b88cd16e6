/*
 * Keeps the ids of entities on a tile and resolves each through the session's entity controller to
 * decide whether the tile blocks movement or can only be walked through.
 */
using System.Collections.Generic;

namespace Game.Arena
{
    public class CGridTileStateEntityRefs : CGridTileState
    {
        public List<string> m_registeredEntities
            = new List<string>();

        protected override void Initialized()
        {
        }

        public void RegisterEntity(string _entityId)
        {
            m_registeredEntities.AddUnique(_entityId);
        }

        public void UnregisterEntity(string _entityId)
        {
            m_registeredEntities.Remove(_entityId);
        }

        /// <summary>
        /// True when any entity is not walkable, or, with _inclWalkTarget set, when an entity is
        /// not a valid walk target for the given mover; each registered id is expected to resolve,
        /// because the result is used without a null check.
        /// </summary>
        public bool HasBlockingEntity(bool _inclWalkTarget, bool _byAI)
        {
            int count = m_registeredEntities.Count;

            for (int i = 0; i < count; i++)
            {
                var entityId = m_registeredEntities[i];
                var entity = CArenaSession.Instance.EntityController.GetEntity(entityId);

                if (!entity.IsWalkable)
                    return true;

                if (_inclWalkTarget && !entity.IsWalkableTarget(_byAI))
                    return true;
            }

            return false;
        }

        public bool IsWalkThroughOnly(bool _byAI)
        {
            foreach(var entityId in m_registeredEntities)
            {
                var entity = CArenaSession.Instance.EntityController.GetEntity(entityId);

                if (entity.IsWalkable && !entity.IsWalkableTarget(_byAI))
                    return true;
            }
            return false;
        }
    }
}
