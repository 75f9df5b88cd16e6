/*
 * Special attack targets: enemy units, own units, or own units within local range.
 */
namespace Game.Data {
	public enum ESpecialAttackTargetType {
		UNIT_ENEMY,
		UNIT_OWN,
		UNIT_OWN_LOCAL_RANGE,
	}
}
