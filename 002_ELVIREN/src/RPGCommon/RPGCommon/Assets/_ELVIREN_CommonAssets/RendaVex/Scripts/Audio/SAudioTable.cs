/*
 * Declares an enum of five audio categories, the last being None.
 */
using UnityEngine;

public enum AudioCategory
{
	Music,
	SoundEffects,
	Speech,
	Ambient,
	None,
}
