/*
 * Start parameters for the world map: initial phase and last completed location.
 */
using UnityEngine;

namespace Game.Worldmap
{
	public class CWorldMapLogicParams : CLogicParams
	{
		public EWorldMapPhase InitialPhase;
		/// <summary>
		/// Newly completed means an id other than -1 and zero stars before.
		/// </summary>
		public bool IsLastPlayedLocationNewlyCompleted()
		{
			return ( LastCompletedLocationId != -1 && NumStarsBeforeCompletion == 0 );
		}
		
		public int NumStarsBeforeCompletion = 0;
		public int LastCompletedLocationId = -1;
	}
}
