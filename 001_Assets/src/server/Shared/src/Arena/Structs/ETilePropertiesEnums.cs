namespace Data.Arena {

	/// <summary>
	/// Specifies how a GameObject/Transform is snapped to a grid coord
	/// </summary>
	public enum ETileGridSnapPoint {
		/// <summary>
		/// MiddleCenter is 0 and so the default snap point.
		/// </summary>
		MiddleCenter,
		BottomCenter,
		TopCenter,
		RightCenter,
		LeftCenter,
		BottomRight,
		BottomLeft,
		TopRight,
		TopLeft
	}
}

namespace Game.Arena {
	
	/// <summary>
	/// The various colour states the grid tile can have
	/// </summary>
	public enum EBehaviourGridTileState {
		/// <summary>
		/// NONE is 0, the default tile state.
		/// </summary>
		NONE,
		ACTIVE_MOVE,
		ACTIVE_AGRESSIVE,
		ACTIVE_PASSIVE_AGRESSIVE,
		ACTIVE_SPECIAL,
		ACTIVE_PASSIVE_SPECIAL,
		ACTIVE_BUFF_OWN,
		ACTIVE_PASSIVE_MOVE
	}

	/// <summary>
	/// Describes the different actions a player can perform. Also holds the prefab strings.
	/// </summary>
	public enum EPlayerAction {
		BASE_ATTACK,
		SPECIAL,
		MOVE,
		MINI,
		PASSIVE
	};

	/// <summary>
	/// The different player behaviours. Decides how the current input on the gameboard is processed
	/// and which range is used to check for valid targets
	/// </summary>
	public enum EBehaviourMode {
		None,
		Move,
		Attack,
		Special,
		MiniPlacement
	};

	/// <summary>
	/// PathBased is 0 and so the default range type.
	/// </summary>
	public enum ERangeType {
		PathBased,
		Circular
	};
}
