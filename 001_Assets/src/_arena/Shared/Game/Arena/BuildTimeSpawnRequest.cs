using Data.Arena;

namespace Game.Arena {
	/// <summary>
	/// Contains the relevant information to spawn an entity prefab instance at an arbitrary position in the arena using the common spawn animation.
	/// </summary>
	/// <remarks>
	/// This type is used in builder component <see cref="CBuilderComponentArena"/>
	/// </remarks>
	public struct BuildTimeSpawnRequest {
		/// <summary>
		/// The reference data that indicates the type of the prefab instance to spawn.
		/// </summary>
		public EntityBase		EntityData;
		/// <summary>
		/// The logical grid position the tower is able to/supposed to stand.
		/// </summary>
		public SGridCoord		SpawnPosition;
	}
}
