/*
 * Main pause page. It focuses btn_Continue on activation and routes its buttons to CHudPause:
 * Options pushes the options screen, MainMenu returns to the menu and Continue unpauses.
 */
namespace Game.HudPause
{
    public class CPauseMainMenuComponent : CPauseBaseComponent
    {
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Focus goes back to Continue each time this page is activated.
            SetupFirstSelected("btn_Continue", true);
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void OnUGuiButtonReleased(UnityEngine.UI.Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);

            if (_EventIdentifier == "btn_Options")
            {
                Game.Sound.CSoundManager.PlayButtonSound(false);

                // SwitchMenu saves the current focus into the main entry, so going back from
                // options restores it.
                PauseLogic.SwitchMenu(CHudPause.PauseScreens.OPTIONS);
            }

            if (_EventIdentifier == "btn_MainMenu")
            {
                PauseLogic.NotifyBackToMenu();
            }

            if (_EventIdentifier == "btn_Continue")
            {
                PauseLogic.DoUnpause();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
