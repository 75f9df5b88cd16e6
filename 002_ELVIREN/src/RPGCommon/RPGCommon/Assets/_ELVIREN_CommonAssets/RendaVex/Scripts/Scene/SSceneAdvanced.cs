/*
 * Declares a three-value fade type whose default zero value is NONE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public enum FadeType
{
	NONE,
	IN,
	OUT
}
