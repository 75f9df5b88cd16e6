
/*
 * Abstract base for menu components: MenuLogic returns the inherited GuiLogic cast to
 * CDralaviaMenuScreen, or null when it is another type.
 */
using UnityEngine;

namespace Game.Menu
{
	public abstract class CMenuBaseComponent : CGuiLogicComponent
	{
		// -------------------------------------------------------------------
		// -------------------------------------------------------------------
		protected CDralaviaMenuScreen MenuLogic { get { return this.GuiLogic as CDralaviaMenuScreen; } }
	}
}
