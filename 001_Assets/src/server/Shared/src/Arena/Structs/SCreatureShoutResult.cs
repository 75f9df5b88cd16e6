/*
 * Outcome of a creature shout: whether it was played, and its LocaId value.
 */
namespace Game
{
	public struct SCreatureShoutResult
	{
		public bool WasPlayed;
		public int LocaId;
	}
}
