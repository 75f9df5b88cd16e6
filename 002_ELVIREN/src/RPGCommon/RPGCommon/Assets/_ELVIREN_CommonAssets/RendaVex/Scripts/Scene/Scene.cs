/*
 * Declares three priority levels in ascending order, so Low is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ScenePrioLevel
{
	Low,
	Normal,
	High,
}
