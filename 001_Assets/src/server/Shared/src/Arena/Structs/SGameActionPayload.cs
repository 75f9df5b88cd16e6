/*
 * Payload holding a set of EModificationFlags for a game action.
 */
using Game.Arena;

public struct SGameActionPayload {
	public EModificationFlags Modification;
}
