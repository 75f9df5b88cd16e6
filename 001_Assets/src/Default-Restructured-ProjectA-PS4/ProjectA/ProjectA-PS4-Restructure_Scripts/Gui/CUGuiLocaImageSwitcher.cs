/*
 * Treats the language index from CLanguageManager as a sprite index, so m_SpriteList must be
 * ordered like the languages. Start and SetCurLanguageRecursive both apply the current language's
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
public class CUGuiLocaImageSwitcher : CUGuiImageSwitcher
{
	public static void SetCurLanguageRecursive()
	{
		CUGuiLocaImageSwitcher[] languageImages = FindObjectsOfType<CUGuiLocaImageSwitcher>();
		foreach(CUGuiLocaImageSwitcher languageImage in languageImages)
		{
			languageImage.AdjustLocaImage();
		}
	}

	public void Start()
	{
		AdjustLocaImage();
	}
	
	private void AdjustLocaImage()
	{
		SwitchImage(FetchImageIdForCurrentLanguage());
	}

	public int FetchImageIdForLanguage(CLanguageManager.EAVIABLELANGUAGES _lang)
	{
		return CLanguageManager.GetLanguageIdx(_lang);
	}
	
	public int FetchImageIdForCurrentLanguage()
	{
		return FetchImageIdForLanguage(CLanguageManager.CurLanguage);
	}
}
}
