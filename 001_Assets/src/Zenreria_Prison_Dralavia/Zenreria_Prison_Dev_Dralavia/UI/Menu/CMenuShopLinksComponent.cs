/*
 * Shop-links screen. Each button's event identifier is searched for a platform token and a shop
 * token. If the pair has a store page, that page opens in the system browser with a click sound.
 * Only three platform/shop pairs have a page; other pairs, or identifiers missing either token, do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Sound;

namespace Game.Menu
{
    public class CMenuShopLinksComponent : CMenuBaseComponent
    {
		enum SHOP
		{
			NONE,

			AMAZON,
			MEDIAMARKT,
			SATURN,
			MUELLER,
			STEAM
		};

		enum PLATFORM
		{
			NONE,

			PS4,
			SWITCH,
			PC
		};

		protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
        }

		protected override void OnActivate()
        {
            CSoundManager.PlayMenuMusic();

			base.OnActivate();

            // Focus starts on a named button each time the screen opens.
            SetupFirstSelected("Amazon_PS4");
		}

		protected override void OnDeactivate()
        {
			base.OnDeactivate();
		}

		public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
			base.OnUGuiButtonReleased(_Button, _EventIdentifier);

			// Search for any button
			SHOP shop = SHOP.NONE;
			PLATFORM platform = PLATFORM.NONE;
			// The checks run in sequence and later matches overwrite earlier ones. An identifier
			// containing both "PS4" and "PC" ends up as PC, and the same applies to shop names.
			// The matching is case-sensitive.
			if (_EventIdentifier.Contains("PS4") == true)
			{
				platform = PLATFORM.PS4;
			}
			if (_EventIdentifier.Contains("Switch") == true)
			{
				platform = PLATFORM.SWITCH;
			}
			if (_EventIdentifier.Contains("PC") == true)
			{
				platform = PLATFORM.PC;
			}
			if (_EventIdentifier.Contains("Amazon") == true)
			{
				shop = SHOP.AMAZON;
			}
			if (_EventIdentifier.Contains("Mediamarkt") == true)
			{
				shop = SHOP.MEDIAMARKT;
			}
			if (_EventIdentifier.Contains("Saturn") == true)
			{
				shop = SHOP.SATURN;
			}
			if (_EventIdentifier.Contains("Mueller") == true)
			{
				shop = SHOP.MUELLER;
			}
			if (_EventIdentifier.Contains("Steam") == true)
			{
				shop = SHOP.STEAM;
			}

			// Both parts must be found before any page is looked up.
			if ((shop == SHOP.NONE) || (platform == PLATFORM.NONE))
			{
				return;
			}

			string url = "";
			// Each platform handles only one shop. For example, PS4 together with any shop other
			// than the one it lists leaves url empty.
			switch (platform)
            {
				case PLATFORM.PS4:
					{
						switch (shop)
                        {
							case SHOP.AMAZON:
								{
									// Amazon
									url = "https://www.amazon.de/dp/B08C9FMKSB/";
									break;
								}
                        }
						break;
                    }
				case PLATFORM.SWITCH:
					{
						switch (shop)
						{
							case SHOP.AMAZON:
								{
									// Amazon
									url = "https://www.amazon.de/dp/B08C9HBB85/";
									break;
								}
                        }
                        break;
                    }
				case PLATFORM.PC:
					{
						switch (shop)
						{
							case SHOP.STEAM:
								{
									// Steam
									url = "https://store.steampowered.com/app/1374850/Zenreria_Creatures/?l=german";
									break;
								}
						}
						break;
					}
			}

			// An empty url means there is no page for the pair: no sound plays and nothing opens.
			if (string.IsNullOrEmpty(url) == false)
            {
				CSoundManager.PlayButtonSound();
				Application.OpenURL(url);
			}
		}
	}
}
