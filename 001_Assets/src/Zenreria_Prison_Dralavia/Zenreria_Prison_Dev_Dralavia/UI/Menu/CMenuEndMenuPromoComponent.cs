/*
 * End screen component with no buttons of its own. Activating it makes the shared bar's back
 * button the default selection.
 */
using Game.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Menu
{
    public class CMenuEndMenuPromoComponent : CMenuBaseComponent
    {
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // ShowComponent leaves only the back hint on for CREDITS, so back is the natural
            // focus.
            MenuLogic.SelectBaseBackAsDefault();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);
        }
    }
}
