using UnityEngine;

/// <summary>
/// Unity serializes enum fields as integers, so inserting or reordering values changes what
/// already-saved assets resolve to.
/// </summary>
public enum PlayType
{
	/// <summary>The sound is played once until the end (or next loop)</summary>
	Once,
	/// <summary>The sound is played continiously until a new sound is played</summary>
	Loop,
	/// <summary>The sound is set to be paused/unpaused on a loop </summary>
	Complete,
	/// <summary>The sound is played and stored in m_CurrentSoundPieces, but there is no notification that the sound has ended (or looped)</summary>
	KeepCurrent,
	/// <summary>Plays the sound once, overriding any other sound that is already playing</summary>
	OneShot,
}
