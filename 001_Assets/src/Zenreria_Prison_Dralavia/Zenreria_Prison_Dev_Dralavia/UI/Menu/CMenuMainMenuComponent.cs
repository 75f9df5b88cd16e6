/*
 * Main menu component. Activation starts the menu music and selects the game button. Released
 * buttons are dispatched by event identifier: one initialises the first save slot and loads the
 * world map, one switches to the shop-links screen, and one quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Sound;

using Game.Worldmap;

namespace Game.Menu
{
	public class CMenuMainMenuComponent : CMenuBaseComponent
	{
        ButtonDRALAVIA btn_Game;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            btn_Game = FindElement<ButtonDRALAVIA>("btn_Game");
        }

		protected override void OnActivate()
        {
            // Music is requested before the base activation runs.
            CSoundManager.PlayMenuMusic();

			base.OnActivate();

            SetupFirstSelected("btn_Game");
        }

		protected override void OnDeactivate()
        {
			base.OnDeactivate();
		}

        /// <summary>
        /// Loads the arena scene with debug start turned off, passing the menu logic along.
        /// </summary>
        void StartArena()
        {
            // Never use debug start for final..
            CLogicStarter.DebugStart = false;
            CLogicStarter.LoadArenaSceneQuickTest(MenuLogic, "Arena");
        }

        void StartWorldMap()
        {
            CWorldMapLogicParams wParam = new CWorldMapLogicParams();
            // A player who already has a faction enters the world map in the INGAME phase.
            // Everyone else starts with the INTRO phase.
            if (CZaltetixPlayerDataManager.Instance.IsPlayerFactionSet == true)
            {
                // Jump to main menu
                wParam.InitialPhase = EWorldMapPhase.INGAME;
            }
            else
            {
                wParam.InitialPhase = EWorldMapPhase.INTRO;
            }
            CLogicStarter.LoadWorldMapScene(wParam, MenuLogic);
        }

        public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
			base.OnUGuiButtonReleased(_Button, _EventIdentifier);

            // Dispatch uses the event identifier string, so these names must match the buttons'
            // identifiers.
            if (_EventIdentifier == "btn_Game")
            {
                CSoundManager.PlayButtonSound();
                // Save slot 0 is initialised before the world map scene starts loading.
                CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
                StartWorldMap();
            }
            else if (_EventIdentifier == "btn_ShopLinks")
            {
                // Pushes shop links above main, so back returns to the main menu.
                MenuLogic.SwitchMenu(CDralaviaMenuScreen.MenuScreens.SHOPLINKS);
                CSoundManager.PlayButtonSound();
            }
            else if (_EventIdentifier == "btn_Quit")
            {
                CSoundManager.PlayButtonBack();
                // Application.Quit has no effect inside the Unity editor.
                Application.Quit();
            }
        }
	}
}
