/*
 * Edit-mode component holding a terrain list, a base map distance of 0 to 2000 and a pixel error
 * of 1 to 200.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
	[ExecuteInEditMode]
	public class CMultiTerrainSetter : MonoBehaviour
	{
		[SerializeField]
		private Terrain[] Terrains;

		[SerializeField]
		[Range(0, 2000)]
		private float BaseMapDistance = 1000;

		[SerializeField, Range(1, 200)]
		private float PixelError = 5;
	}
}
