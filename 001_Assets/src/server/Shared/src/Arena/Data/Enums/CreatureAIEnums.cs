using System;

namespace Data.Arena {
	/// <summary>
	/// Behavoiur flags for AI creatures. Use these to decide upon a certain creature's tactics to act.
	/// </summary>
	[Flags]
	public enum EAIBehaviour {
		/// <summary>
		/// A special attack from this game entity ought to 'ruin' nearby AI creatures. Prevent them from using their special.
		/// Has "area damage" character instead of "potentially progressing" character.
		/// </summary>
		PreventSpecial						= 1 << 0,
		/// <summary>
		/// Skip normal maneuvering to perform a special attack as soon as an enemy target can be hit.
		/// </summary>
		ForceInitialSpecial				= 1 << 1,
	}
}
