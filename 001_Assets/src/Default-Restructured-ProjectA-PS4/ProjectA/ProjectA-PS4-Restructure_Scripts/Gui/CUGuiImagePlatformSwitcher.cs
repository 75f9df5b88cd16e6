/*
 * Sets this object's Image sprite once in Awake from FetchPlattformSprite, which returns the
 * default, ImageSwitch. GetPlattformSprite maps a PLATFORMS value to its sprite and falls back to
 * that default when the chosen slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
[RequireComponent(typeof(Image))]
public class CUGuiImagePlatformSwitcher : MonoBehaviour
{
    public enum PLATFORMS
    {
        SWITCH = 0,
        PS4,
    }

    public PLATFORMS	    m_TestPlatform; // Only for Editor Usage

    public Sprite                ImageSwitch;
    public Sprite                ImagePS4;

    public void Awake()
    {
        AdjustPlatformImage(FetchPlattformSprite());
    }

    private void AdjustPlatformImage(Sprite _sprite)
    {
        Image uiImage = GetComponent<Image>();
        // An empty sprite leaves the Image's current sprite in place instead of blanking it.
        if(uiImage != null && _sprite != null)
        {
            uiImage.sprite = _sprite;
        }
    }

    private Sprite FetchPlattformSprite()
    {
        return GetDefaultSprite();
    }

    private Sprite GetPlattformSprite(PLATFORMS _platform)
    {
        switch(_platform)
        {
            case PLATFORMS.SWITCH:
                {
                    if(ImageSwitch != null)
                    {
                        return ImageSwitch;
                    }
                }
                break;
            case PLATFORMS.PS4:
                {
                    if(ImagePS4 != null)
                    {
                        return ImagePS4;
                    }
                }
                break;
        }

        // Reached when the chosen slot is empty or the value is not a listed platform.
        return GetDefaultSprite();
    }

    private Sprite GetDefaultSprite()
    {
        return ImageSwitch;
    }
}
}
