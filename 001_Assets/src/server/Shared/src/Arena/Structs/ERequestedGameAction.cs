/// <summary>
/// Defines all registered game action for the client to subscribe to and modify for the outcome of the validation of the requested logical action.
/// </summary>
public enum ERequestedGameAction {
	/// <summary>
	/// empty value.
	/// </summary>
	NONE,
	/// <summary>
	/// The units turn is about to start and the turn's results can be modified.
	/// </summary>
	START_UNITS_TURN,
	/// <summary>
	/// The units turn is about to end and the turn's results can be modified.
	/// </summary>
	END_UNITS_TURN,
	/// <summary>
	/// The unit is about to die and the death modifications can be modified.
	/// </summary>
	UNIT_ABOUT_TO_DIE,
	/// <summary>
	/// The unit is about to move and the move's results can be modified.
	/// </summary>
	UNIT_ABOUT_TO_MOVE,
	/// <summary>
	/// The unit is about to execute an attack and the attack can be modified.
	/// </summary>
	UNIT_ABOUT_TO_ATTACK,
	/// <summary>
	/// The unit is about to receive damage a renderer can visualize.. IS NOT SUPPORTED DUE TO MISSING ANIMATION!
	/// </summary>
	UNIT_ABOUT_TO_RECEIVE_DAMAGE,
	/// <summary>
	/// The unit is about to receive a modification (burn/freeze etc.) form some source. Can be modified for the outcome of the turn.
	/// </summary>
	UNIT_ABOUT_TO_RECEIVE_MODIFIER,
	/// <summary>
	/// The ai creature, during it's turn evaluation, decided to skip, because nothing is left to do. Can be modified that this decision can be avoided with some hack...
	/// </summary>
	AI_SKIPS_TURN,
	/// <summary>
	/// The unit executed an attack.
	/// </summary>
	UNIT_DID_ATTACK,
	/// <summary>
	/// The unit executed move.
	/// </summary>
	UNIT_DID_MOVE,
	/// <summary>
	/// The unit did die.
	/// </summary>
	UNIT_DIED,
	/// <summary>
	/// UI only! An UI special execution was performed.
	/// </summary>
	UI_SPECIAL_EXECUTION,
	/// <summary>
	/// Values are implicit ordinals, so UNIT_TELEPORT is 13, and inserting a member before it
	/// renumbers every later action.
	/// </summary>
	UNIT_TELEPORT
}
