/*
 * Holds fixed game-wide constants (target resolution, orthographic sizes, camera depth, texture
 * limit) and hands out Unity layers 16 to 30 for layout use. A caller takes a layer with
 * GetAndLockLayoutLayer and must give it back with FreeLockedLayoutLayer. The lock flags live in
 * one static array that all callers share.
 */
using System;
using UnityEngine;

public class CGlobalsBase
{
	// Deactivate visible Console
	public const	bool	KGF_Debug_Console = false;
	public const	bool	KGF_Debug_AdminMenu = false;
	public const	bool	KGF_Debug_InstantLogin = false;

	//screen dimensions the game was created for/was designed to	
	public	const			int			TargetScreenX = 1280;
	public	const			int			TargetScreenY = 720;
	public	const			int			SCREEN_DARKEN_TIMEOUT = 300;
	public const			float		TargetOrthoSize = 64.0f;
	public const			float		OrthoSizeNormal	= 64.0f;

	//Gui Settings
	public const			float		CameraDepthGame = -5.0f;

	public const			float		GUIOrthoSize = 384.0f;

	public const			float		TargetPhysicsDepth = 0.5f;

	public const			int			MaxTextureSize = 2048;

	/// <summary>
	/// Slot index is layer minus 16, so layers 16..30 use slots 0..14 and slot 15 is never touched.
	/// </summary>
	private static bool[] s_UsedLayers = new bool[16];

	private const int LayoutLayerFirst = 16;
	private const int LayoutLayerLast = 30;
	public const float LayoutCameraDepthDefault = 20.0f;

	// get a free (temp) layer for LayoutManagement
	// attention: LayoutManagement must be destroyed to release the layer!
	public static int GetAndLockLayoutLayer()
	{
		// The first free layer wins: with 16 and 17 locked, the call locks and returns 18.
		for (int LayerIndex = LayoutLayerFirst; LayerIndex <= LayoutLayerLast; LayerIndex++)
		{
			if (!s_UsedLayers[LayerIndex - LayoutLayerFirst])
			{
				s_UsedLayers[LayerIndex - LayoutLayerFirst] = true;
				return LayerIndex;
			}
		}

		CDralaviaDebug.LogError("No more layout layers available");

		// When all 15 layers are taken, 31 is returned unlocked; it is outside the freeable range,
		// so passing it to FreeLockedLayoutLayer only logs an error.
		return 31;
	}

	public static void FreeLockedLayoutLayer(int _Layer)
	{
		if (_Layer >= LayoutLayerFirst && _Layer <= LayoutLayerLast && s_UsedLayers[_Layer - LayoutLayerFirst])
		{
			s_UsedLayers[_Layer - LayoutLayerFirst] = false;
		}
		else
		{
			CDralaviaDebug.LogError("Layout Layer " + _Layer + " is not locked at this time or an invalid layer!");
		}
	}

	public static int ConvertLayerToMask(int _iLayer)
	{
		// Layer 18 gives 1 << 18 = 262144, a mask with only that bit set.
		return 1 << _iLayer;
	}

}
