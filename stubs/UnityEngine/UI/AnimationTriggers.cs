// Stand-in for UnityEngine.UI.AnimationTriggers (Unity engine): the Animator triggers of a Selectable's states.
using System;
namespace UnityEngine.UI
{
	[Serializable]
	public class AnimationTriggers
	{
		public string normalTrigger = "Normal", highlightedTrigger = "Highlighted", pressedTrigger = "Pressed", selectedTrigger = "Selected", disabledTrigger = "Disabled";
	}
}
