/*
 * Sets a UI Image's sprite to the sprite mapped for the current faction.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Arena;


namespace Game.Arena
{
    public class CThemedImage : CThemedAssetMap<Sprite>
    {
        //Inspector
        [SerializeField]
        private Image m_image;

        //Implementation of CThemedAssetBase
        protected override void OnThemeChanged()
        {
            if (m_image)
            {
                // A faction with no mapped sprite assigns null, which clears the image. Nothing
                // happens when no Image is set.
                m_image.sprite = GetAppearance(Faction);
            }
        }

        //Private
        private void FetchContainer()
        {
            // In the editor, OnValidate and Reset fill m_image from an Image on the same
            // GameObject when it is unset.
            if (m_image == null)
            {
                m_image = GetComponent<Image>();
            }
        }

        //Mono
        protected override void OnValidate()
        {
            base.OnValidate();

            FetchContainer();
        }
        protected override void Reset()
        {
            base.Reset();

            FetchContainer();
        }
    }
}
