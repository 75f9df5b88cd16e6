namespace Game.Data
{
	/// <summary>
	/// Indicates the shout type a creature is about to release
	/// </summary>
	public enum ECreatureShoutType
	{
		/// <summary>
		/// NONE is -1, so START_COMBAT is 0 and MAX equals the shout type count.
		/// </summary>
		NONE = -1,
		START_COMBAT = 0,
		KILL = 1,
		DESTROY_OBSTACLE = 2,
		MAX = 3
	}
}
