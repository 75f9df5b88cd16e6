/*
 * Level event that asks the arena session singleton to spawn the entity described by its
 * EntitySpawnEvent data, then completes right after that request call returns.
 */
using static Data.Arena.ArenaEvents;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    internal class ConcreteEntitySpawnEvent : ConcreteLevelEvent
    {
        new public EntitySpawnEvent DataPro { get { return base.DataPro as EntitySpawnEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            CArenaSession.Instance.SpawnEntityRequest(this.DataPro);
            this.CallComplete();
        }
    }
}
