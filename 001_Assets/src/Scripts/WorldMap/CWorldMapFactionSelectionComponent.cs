/*
 * GUI component for the world map faction selection panel; each override only calls the base
 * class.
 */
namespace Game.Worldmap
{
    public class CWorldMapFactionSelectionComponent : CGuiLogicComponent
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
    }
}
