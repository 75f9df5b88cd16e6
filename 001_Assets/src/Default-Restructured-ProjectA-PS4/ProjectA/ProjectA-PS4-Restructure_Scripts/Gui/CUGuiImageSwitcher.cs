/*
 * Shows one sprite from m_SpriteList on this object's Image by index and can report which index is
 * shown. It logs a warning on a missing Image, a missing list or an id beyond the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Game
{
public class CUGuiImageSwitcher : MonoBehaviour 
{
    [SerializeField]
    public List<Sprite> m_SpriteList;

	private Image FetchImageComponent(bool bReport)
	{
		Image uiImage = GetComponent<Image>();
		if(uiImage == null)
		{
			if(bReport)
			{
				CDralaviaDebug.LogWarning("Image Switcher has no Image Component: " + this.name);
			}
			return null;
		}
		return uiImage;
	}

    public void SwitchImage(int _uiId)
    {
		Image uiImage = FetchImageComponent(true);
		if(uiImage == null)
		{
			return;
		}

		if(m_SpriteList == null)
		{
            CDralaviaDebug.LogWarning("Image Switcher has no Sprite List Definition: " + this.name);
            return;
        }
        // An id equal to Count or larger leaves the current sprite unchanged.
        if(_uiId >= m_SpriteList.Count)
        {
            CDralaviaDebug.LogWarning("Image Switcher id exceeds defined count in: " + this.name);
            return;
        }

		uiImage.sprite = m_SpriteList[_uiId];
    }

	public int GetCurrentImageId()
	{
		Image uiImage = FetchImageComponent(false);
		if(uiImage == null)
		{
			return -1;
		}

		if(m_SpriteList == null || m_SpriteList.Count == 0)
		{
            return -1;
        }

        // Linear search for the first list entry that is the shown sprite. If a sprite is listed
        // twice, the lower index wins, and -1 means nothing matches.
        for(int i=0; i<m_SpriteList.Count; ++i)
        {
			if(m_SpriteList[i] == uiImage.sprite)
			{
				return i;
			}
		}

		return -1;
	}
}
}
