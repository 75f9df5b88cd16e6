using System;

namespace Game.Arena {
	/// <summary>
	/// Flags for a grid coord holding a meta-logical state.
	/// </summary>
	[Flags]
	public enum ECoordFlags {
		None						= 0,
		/// <summary>
		/// Flags combine; test ReadyForInteraction with a mask, since other bits may be set too.
		/// </summary>
		ReadyForInteraction			= 1 << 0
	}
}
