/*
 * Result flags for a requested game action, with SKIP_GAME_ACTION as bit 1.
 */
using System;

[Flags]
public enum ERequestedGameActionResults {
	NONE				= 0,
	SKIP_GAME_ACTION	= 1
}
