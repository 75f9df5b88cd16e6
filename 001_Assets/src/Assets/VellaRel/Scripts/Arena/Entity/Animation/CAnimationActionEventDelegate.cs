/*
 * Passes animation events that call Action(string) on this object on to the subscribers of
 * OnAnimationActionReceived.
 */
using System;
using UnityEngine;

namespace Game.Arena
{

	public class CAnimationActionEventDelegate : MonoBehaviour
	{
		public event Action<string> OnAnimationActionReceived;

		public void Action(string _actionId)
		{
			OnAnimationActionReceived?.InvokeIfNotNull(_actionId);
		}
	}

}
