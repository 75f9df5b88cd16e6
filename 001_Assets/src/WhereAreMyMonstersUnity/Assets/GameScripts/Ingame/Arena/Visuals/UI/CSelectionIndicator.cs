using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows or hides the highlight image of a selectable UI entry.
/// </summary>
public class CSelectionIndicator : MonoBehaviour
{
    public Image m_targetImage;

    public void Indicate(bool _indicate)
    {
        m_targetImage.enabled = _indicate;
    }
}
