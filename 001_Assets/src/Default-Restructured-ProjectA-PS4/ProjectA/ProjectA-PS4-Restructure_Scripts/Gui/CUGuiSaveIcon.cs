/*
 * Shows this Image for 0.75 seconds each time the static Show is called, with the first instance
 * to wake becoming sInstance. Update counts down in unscaled time, so a zero time scale does not
 * freeze it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
[RequireComponent(typeof(Image))]
public class CUGuiSaveIcon : MonoBehaviour
{
	private static CUGuiSaveIcon sInstance = null;
	private float m_fShowTimer = 0f;
	private Image m_Image = null;

	public static void Show()
	{
		if(sInstance != null)
		{
			sInstance.ShowIcon();
		}
	}

	void Awake()
	{
		m_Image = GetComponent<Image>();

		if(sInstance == null)
		{
			sInstance = this;
		}

		// Run once here so the Image starts hidden before the first frame.
		Update();
	}

	void OnDestroy()
	{
		if(sInstance == this)
		{
			sInstance = null;
		}
	}

	void Update()
	{
		if(m_fShowTimer > 0f)
		{
			m_fShowTimer -= Time.unscaledDeltaTime;
			if(m_fShowTimer <= 0f)
			{
				m_fShowTimer = 0f;
			}
		}

		if(m_Image != null)
		{
			bool bShow = m_fShowTimer > 0f;
			if(m_Image.enabled != bShow)
			{
				m_Image.enabled = bShow;
			}
		}
	}

	private void ShowIcon()
	{
		m_fShowTimer = 0.75f;
	}
}
}
