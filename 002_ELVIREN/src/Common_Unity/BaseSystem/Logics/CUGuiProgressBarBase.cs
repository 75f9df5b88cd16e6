using UnityEngine;
using UnityEngine.UI;

/** \brief	A progress bar: fills its bar image to the progress [0..1] and writes it, in percent, to an optional text. */
public class CUGuiProgressBarBase
{
    private Image m_BarImage;
    private Text m_ProgressText;
    private RectTransform m_RootElement;
    private string m_TextFormat;

    /// <param name="_TextFormat">  Format of the text, "{0:0}%" when null. </param>
    public CUGuiProgressBarBase(Image _BarImage, Text _ProgressText, RectTransform _RootElement, string _TextFormat)
    {
        m_BarImage = _BarImage;
        m_ProgressText = _ProgressText;
        m_RootElement = _RootElement;
        m_TextFormat = _TextFormat ?? "{0:0}%";
    }

    public void SetProgress(float _fProgress)
    {
        float fProgress = Mathf.Clamp01(_fProgress);
        if (m_BarImage != null)
            m_BarImage.fillAmount = fProgress;
        if (m_ProgressText != null)
            m_ProgressText.text = string.Format(m_TextFormat, fProgress * 100.0f);
    }

    public RectTransform GetRootElement()
    {
        return m_RootElement;
    }
}
