/*
 * Holds per-button press and hover sound names, with class-wide defaults, and plays the one that
 * applies to a given control. A non-empty per-button name wins, and the name "#NONE#" silences
 * that button. A missing component or empty name falls back to the static default, which plays
 * only when it is set.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * Button data.
 **/
[RequireComponent(typeof(Button))]
public class CUGuiButtonData : MonoBehaviour
{
  public string m_ButtonIdentifier;
  public string m_SfxPress = string.Empty;
  public string m_SfxHover = string.Empty;

  private static string s_SfxPressDefault;
  private static string s_SfxHoverDefault;
  private object m_UserData;

  ////////////////////////////////////////////////////////////////
  // PROPERTIES
  ////////////////////////////////////////////////////////////////

  /// <summary>
  /// Gets or sets the sfx press default.
  /// </summary>
  public static string SfxPressDefault {
    get { return s_SfxPressDefault; }
    set { s_SfxPressDefault = value; }
  }

  /// <summary>
  /// Gets or sets the sfx hover default.
  /// </summary>
  public static string SfxHoverDefault {
    get { return s_SfxHoverDefault; }
    set { s_SfxHoverDefault = value; }
  }

  /// <summary>
  /// Gets or sets the user data.
  /// </summary>
  public object UserData {
    get { return m_UserData; }
    set { m_UserData = value; }
  }

  ////////////////////////////////////////////////////////////////
  // METHODS
  ////////////////////////////////////////////////////////////////

  public static void PlayConfiguredPressSfx(Selectable _button)
  {
    CUGuiButtonData bdata = _button.GetComponent<CUGuiButtonData>();
    if (bdata != null && !string.IsNullOrEmpty(bdata.m_SfxPress))
    {
      // The marker skips sound entirely, including the default.
      if (bdata.m_SfxPress != "#NONE#")
      {
        CAudioManager.Instance.Play(bdata.m_SfxPress, PlayType.Once);
      }
    }
    else if (!string.IsNullOrEmpty(s_SfxPressDefault))
    {
      CAudioManager.Instance.Play(s_SfxPressDefault, PlayType.Once);
    }
  }

  /// <summary>
  /// Follows the same rules as the press lookup, using the hover fields.
  /// </summary>
  public static void PlayConfiguredHoverSfx(Selectable _button)
  {
    CUGuiButtonData bdata = _button.GetComponent<CUGuiButtonData>();
    if (bdata != null && !string.IsNullOrEmpty(bdata.m_SfxHover))
    {
      if (bdata.m_SfxHover != "#NONE#")
      {
        CAudioManager.Instance.Play(bdata.m_SfxHover, PlayType.Once);
      }
    }
    else if (!string.IsNullOrEmpty(s_SfxHoverDefault))
    {
      CAudioManager.Instance.Play(s_SfxHoverDefault, PlayType.Once);
    }
  }
}
