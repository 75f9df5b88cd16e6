/*
 * Base for the pause components, exposing the owning CHudPause as PauseLogic.
 */
namespace Game.HudPause
{
    public abstract class CPauseBaseComponent : CGuiLogicComponent
    {
        protected CHudPause PauseLogic
        {
            get { return GuiLogic as CHudPause; }
        }
    }
}
