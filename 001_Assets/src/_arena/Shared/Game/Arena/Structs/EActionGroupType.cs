/*
 * Four action groups, with NONE as the zero default value.
 */
namespace Game.Arena {
	public enum EActionGroupType {
		NONE,
		MOVE,
		ATTACK,
		UNUSABLE
	}
}
