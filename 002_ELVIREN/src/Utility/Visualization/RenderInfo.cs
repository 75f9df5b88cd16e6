using UnityEngine;
using System;

[System.Serializable]
public class TextureRenderInfo
{
  [SerializeField]
  private int m_Width = 128;/* dims in pixels */
  /// <summary>
  /// A non-positive width falls back to 64, not to the field default of 128. For example, Width = 0
  /// stores 64.
  /// </summary>
  public int Width{ get { return m_Width; } set { m_Width = value; if (m_Width <= 0) { m_Width = 64; }}}
  [SerializeField]
  private int m_Height = 128;/* dims in pixels */
  /// <summary>
  /// A non-positive height falls back to 64, the same rule as Width.
  /// </summary>
  public int Height{ get { return m_Height; } set { m_Height = value; if (m_Height <= 0) { m_Height = 64; }}}
  public Color BackgroundColor = new Color(0f, 0f, 0f, 0f); /* Alpha 0 for making bg transparent! */
  public float FOVDegree = 60f; /* 60° fov vertical (aspect x==y) */
  public float YawAngle = 135f; /* 45° in cartesian */
  public float PitchAngle = 1f; /* Camera Pitch angle - 0° when both fwd (17 adds additional y slanting which does not look nice at render scene) */
  public float DistanceScale = 1f; /* Manuell cam distance modifier based on computed AABB; mul*StartDist positions cam further away */
  public Vector3 BoundingCenterFactors = new Vector3(0.5f, 0.5f, 0.5f); /* XYZ; offsets the calculated center by ObjBounds.Size */
  public Vector2 LightOffsetRotation = Vector2.zero; /* polar offset for light-source (ignoring start-pos parent-position offset) */

  public void ResetToDefault()
  {
    m_Width = 128;
    m_Height = 128;
    BackgroundColor = new Color(0f, 0f, 0f, 0f);
    FOVDegree = 60f;
    YawAngle = 135f; /* 45° in cartesian */
    PitchAngle = 0f; /* Camera Pitch angle - 0° when both fwd (17 adds additional y slanting which does not look nice at render scene) */
    DistanceScale = 1f;
    BoundingCenterFactors = new Vector3(0.5f, 0.5f, 0.5f);
    LightOffsetRotation = Vector2.zero;
  }

  /**
   * @Desc Complete Data but Width, Height and BackgroundColor
   */
  public bool AdjustFromComponent(TextureRenderInfoComponent _comp)
  {
    // Returns false and leaves this object unchanged when there is no component or no info. On
    // success, size and background stay as they were.
    if (_comp == null) { return false; }
    if (_comp.RenderInfo == null) { return false; }

    FOVDegree = _comp.RenderInfo.FOVDegree;
    YawAngle = _comp.RenderInfo.YawAngle;
    PitchAngle = _comp.RenderInfo.PitchAngle;
    DistanceScale = _comp.RenderInfo.DistanceScale;
    BoundingCenterFactors = _comp.RenderInfo.BoundingCenterFactors;
    LightOffsetRotation = _comp.RenderInfo.LightOffsetRotation;

    return true;
  }
  public void AdjustFromInfo(TextureRenderInfo _info)
  {
    // Writes the backing fields directly, so the Width and Height setters are bypassed and values
    // are copied verbatim. _info must not be null.
    m_Width = _info.m_Width;
    m_Height = _info.m_Height;
    BackgroundColor = _info.BackgroundColor;
    FOVDegree = _info.FOVDegree;
    YawAngle = _info.YawAngle;
    PitchAngle = _info.PitchAngle;
    DistanceScale = _info.DistanceScale;
    BoundingCenterFactors = _info.BoundingCenterFactors;
    LightOffsetRotation = _info.LightOffsetRotation;
  }
}
