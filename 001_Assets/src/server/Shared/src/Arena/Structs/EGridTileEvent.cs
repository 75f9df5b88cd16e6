using System;

namespace Game.Arena {

	/// <summary>
	/// The events a grid tile can trigger for modifiers
	/// </summary>
	[Flags]
	public enum EGridTileEvent {
		/// <summary>
		/// One bit per event, so a modifier can listen to several, e.g. stopped | left = 3.
		/// </summary>
		NONE						= 0,
		CREATURE_STOPPED_ON_TILE	= 1 << 0,
		CREATURE_LEFT_TILE			= 1 << 1,
		CREATURE_STARTS_TURN		= 1 << 2,
		CREATURE_ENTERED_TILE		= 1 << 3
	};
}
