/*
 * Lose screen that reuses the shared result-screen fade and input switching; releasing
 * BtnLostContinue hides it and runs the confirm callback.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class CIngameMissionFailedComponent : CIngameMissionResultBaseComponent
	{
		protected override void OnInitGuiElements()
		{
			base.OnInitGuiElements();
		}

		protected override void OnActivate()
		{
			base.OnActivate();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		public override void OnUGuiButtonReleased( Selectable _Button, string _EventIdentifier )
		{
			base.OnUGuiButtonReleased( _Button, _EventIdentifier );

			if ( _EventIdentifier == "BtnLostContinue" )
			{
				DeactivateAndConfirm();
			}
		}
	}
}
