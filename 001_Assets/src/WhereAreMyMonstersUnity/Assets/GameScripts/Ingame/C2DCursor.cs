using Game.Arena;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen cursor on the Rewired canvas; its sprite follows the mode of the linked arena cursor
/// (one sprite per CArenaCursor.EArenaCursorMode).
/// </summary>
public class C2DCursor : MonoBehaviour
{
    [SerializeField] private Image m_image;
    [SerializeField] private Sprite[] m_modeSprites;

    private CArenaCursor m_arenaCursor;

    public void InjectArenaCursor(CArenaCursor _arenaCursor)
    {
        UnlinkArenaCursor();
        m_arenaCursor = _arenaCursor;
        m_arenaCursor.OnStateChanged += OnCursorStateChanged;
        OnCursorStateChanged();
    }

    public void UnlinkArenaCursor()
    {
        if (m_arenaCursor != null)
        {
            m_arenaCursor.OnStateChanged -= OnCursorStateChanged;
            m_arenaCursor = null;
        }
    }

    private void OnCursorStateChanged()
    {
        int mode = (int)m_arenaCursor.CursorMode;
        if (m_image != null && m_modeSprites != null && mode < m_modeSprites.Length)
        {
            m_image.sprite = m_modeSprites[mode];
        }
    }
}
