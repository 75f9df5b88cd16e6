/*
 * Renders copies of game objects into a RenderTexture, using either its own disabled camera or a
 * shared preview camera found in the scene. Construction builds a group parent, the target texture
 * and, if needed, a camera. AddGameObject clones objects into that group on layer 30. Render
 * frames their world bounds by placing the camera on a sphere given by yaw, pitch and a distance
 * derived from FOV, moves the clones to layer 31 for the render, then moves them back. Destroy
 * releases the clones, camera, group and owned texture, while LinkOutTextureAndDestroy first hands
 * the texture to the caller. Static helpers apply the same framing to any camera and light.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextureRenderer
{
  private const float D_PI = (float)Math.PI * 2f;
  private const float F_PI = (float)Math.PI;

  private static GameObject s_BaseParentObject = null;
  private static int s_GrpCount = 0;

  private bool m_bIsCreated = false; /* @NOTE: internal */
  private bool m_bRenderWithOwnCam = true;
  private GameObject m_ParentObject = null;
  private bool m_bIsUserTexture = false;
  private RenderTexture m_TargetTexture = null;
  private List<GameObject> m_ObjectsToRender = new List<GameObject>();
  private TextureRenderInfo m_RenderInfo = null;
  private Camera m_RenderCamera = null;
  private TextureRenderBaseComponent m_RenderBase = null;

  public TextureRenderer(TextureRenderInfo Info)
  {
    m_RenderInfo = Info;
    Create(null);
  }
  /// <summary>
  /// A supplied texture must match the info's Width and Height exactly, or this throws before
  /// anything is created; the texture stays owned by the caller.
  /// </summary>
  public TextureRenderer(TextureRenderInfo Info, RenderTexture _targetTexture)
  {
    m_RenderInfo = Info;
    if (_targetTexture != null) {
      if (m_RenderInfo.Width != _targetTexture.width) {
        throw new System.InvalidOperationException("Width mismatch between TextureRenderInfo and given Texture!");
      }
      if (m_RenderInfo.Height != _targetTexture.height) {
        throw new System.InvalidOperationException("Height mismatch between TextureRenderInfo and given Texture!");
      }
      m_bIsUserTexture = true;
    }
    Create(_targetTexture);
  }
  /// <summary>
  /// Releases the scene objects if Destroy was not called; m_bIsCreated makes repeated calls do
  /// nothing.
  /// </summary>
  ~TextureRenderer()
  {
    Destroy();
  }

  /*
   * PUBLIC
   */

  public void Destroy()
  {
    if (m_bIsCreated) {
      m_bIsCreated = false;
      ClearObjectsToRender();

      if (m_RenderCamera != null) {
        // The target texture is detached first so the camera no longer references a texture that
        // may outlive it.
        m_RenderCamera.targetTexture = null;
        GameObject.Destroy(m_RenderCamera.gameObject);
      }
      m_RenderCamera = null;

      // Only a texture this instance created is destroyed; a user texture, or one already handed
      // out by LinkOutTextureAndDestroy (which nulls the field), survives.
      if (m_TargetTexture != null && !m_bIsUserTexture) {
        GameObject.Destroy(m_TargetTexture);
      }
      m_TargetTexture = null;

      if (m_ParentObject != null) {
        GameObject.Destroy(m_ParentObject);
      }
      m_ParentObject = null;
    }
  }

  /**
   * @brief Create all required Data (Camera and a RenderTarget as RenderTexture)
   *
   */
  private void Create(RenderTexture _targetTexture)
  {
    if (m_RenderBase == null) {
      m_RenderBase = GameObject.FindObjectOfType<TextureRenderBaseComponent>();
    }
    // When a shared preview camera exists, no own camera is created, and Render reconfigures the
    // shared one instead.
    if (m_RenderBase != null && m_RenderBase.m_PreviewCamera != null) {
      m_bRenderWithOwnCam = false;
    }

    RenderTextureFormat targetTexFormat = RenderTextureFormat.ARGB32;
    // Half-float ARGB is preferred when supported, otherwise 8-bit ARGB32.
    if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf)) {
      targetTexFormat = RenderTextureFormat.ARGBHalf;
    }

    // The lookup is cached in a static; while no such object exists it is retried on each
    // construction, and groups stay at the scene root.
    if (s_BaseParentObject == null) {
      s_BaseParentObject = GameObject.Find("TextureRenderObjects");
    }
    // The static counter gives each renderer's group a distinct name, e.g. Grp_0, Grp_1.
    m_ParentObject = new GameObject("Grp_" + s_GrpCount);
    ++s_GrpCount;
    m_ParentObject.AddComponent<Transform>();
    m_ParentObject.transform.position = Vector3.zero;
    m_ParentObject.transform.localScale = Vector3.one;
    m_ParentObject.transform.localRotation = Quaternion.identity;
    if (s_BaseParentObject != null) {
      m_ParentObject.transform.parent = s_BaseParentObject.transform;
    }

    if (_targetTexture == null) {
      // Owned target with a 16-bit depth buffer, sized from the info.
      m_TargetTexture = new RenderTexture(m_RenderInfo.Width, m_RenderInfo.Height, 16, targetTexFormat);
      m_TargetTexture.Create();
    } else {
      m_TargetTexture = _targetTexture;
    }

    /* @NOTE: if there is no Camera to re-use create on own */
    if (m_bRenderWithOwnCam) {
      GameObject cameraObject = new GameObject("TextureRenderCamera");
      m_RenderCamera = cameraObject.AddComponent<Camera>();
      m_RenderCamera.fieldOfView = m_RenderInfo.FOVDegree;
      // Disabled so it renders only when Render calls it explicitly, not every frame.
      m_RenderCamera.enabled = false;
      // int.MinValue has only bit 31 set, so this camera sees layer 31 alone.
      m_RenderCamera.cullingMask = int.MinValue; /* @NOTE: non-TextureRenderer objects will not be rendered */
      m_RenderCamera.targetTexture = m_TargetTexture;
      if (m_ParentObject != null) {
        cameraObject.transform.parent = m_ParentObject.transform;
      }
    }

    m_bIsCreated = true;
  }

  /*
   * GETTERS
   */

  public RenderTexture Texture { get { return m_TargetTexture; } }
  /// <summary>
  /// Falls back to a fresh default instance when no info is set, so edits to that fallback are not
  /// kept.
  /// </summary>
  public TextureRenderInfo RenderInfo { get { return (m_RenderInfo != null) ? m_RenderInfo : new TextureRenderInfo(); } }
  /// <summary>
  /// Returns null once destroyed; otherwise the texture is taken out before Destroy runs, so from
  /// then on the caller owns it.
  /// </summary>
  public RenderTexture LinkOutTextureAndDestroy {
    get {
      if (!m_bIsCreated) {
        return null;
      }
      RenderTexture tex = m_TargetTexture;
      m_TargetTexture = null;
      Destroy();
      return tex;
    }
  }

  /// <summary>
  /// Ignored after Destroy. Position is a world position applied after parenting into the group.
  /// </summary>
  public void AddGameObject(GameObject GameObjectToRender, Vector3 Position)
  {
    if (GameObjectToRender != null && m_bIsCreated) {
      // The clone's own components wake up here; a TextureRenderInfoComponent on it finds its
      // stripped name already in the precache list, so it does not render again.
      GameObject newObj = GameObject.Instantiate(GameObjectToRender);
      if (m_ParentObject != null) {
        newObj.transform.parent = m_ParentObject.transform;
      }
      newObj.transform.position = Position;
      // Layer 30 keeps idle clones outside the layer-31 mask used while rendering.
      CUnityUtils.SetLayerRecursive(newObj, 30);
      newObj.SetActive(true);

      m_ObjectsToRender.Add(newObj);
    }
  }

  public void ClearObjectsToRender()
  {
    foreach (GameObject gObj in m_ObjectsToRender) {
      GameObject.Destroy(gObj);
    }
    m_ObjectsToRender.Clear();
  }

  /**
   * @brief World-space bounds of all objects to render (first box collider of the first object if present)
   */
  public Bounds CalculateWSBounds()
  {
    if (m_ObjectsToRender.Count > 0) {
      Bounds boundsToRender = new Bounds();
      // If the first object has a box collider, that collider's bounds alone are used and any
      // other objects are ignored; otherwise the bounds of all objects with their children are
      // merged.
      if (!CUnityUtils.GetObjectBoundsWorldSpaceByFirstBoxCollider(m_ObjectsToRender[0], ref boundsToRender)) {
        boundsToRender = CUnityUtils.GetObjectBoundsWithChildrenWorldSpace(m_ObjectsToRender[0]);

        for (int i = 0; i < m_ObjectsToRender.Count; ++i) {
          boundsToRender.Encapsulate(CUnityUtils.GetObjectBoundsWithChildrenWorldSpace(m_ObjectsToRender[i]));
        }
      }
      return boundsToRender;
    }

    // With nothing added, this yields zero-size bounds at the origin.
    return new Bounds();
  }

  public void Render()
  {
    // With no objects, positioning is skipped, but the camera below still clears to the background
    // colour and renders.
    if (m_ObjectsToRender.Count > 0 && m_bIsCreated) {
      Bounds boundsToRender = CalculateWSBounds();

      Vector3 v3Size = boundsToRender.size;
      float fDiagonalSqr = v3Size.sqrMagnitude;
      // Radius is half the box diagonal, e.g. size (1,1,1) gives diagonal² 3 and radius 0.866.
      float fRadius = v3Size.magnitude / 2f;

      /* compute camera distance */
      float fToCenterDist = Mathf.Sqrt((fDiagonalSqr / (-2f * (Mathf.Cos(m_RenderInfo.FOVDegree / 2f * Mathf.Deg2Rad) - 1f))) - (fRadius * fRadius)) / 2f;
      // The distance above, e.g. for a unit cube at FOV 60: cos 30° − 1 = −0.134, so 3 / 0.268 =
      // 11.196; subtracting 0.75 gives 10.446, whose square root 3.232 halved is 1.616.
      // DistanceScale 2 then gives 3.232.
      fToCenterDist *= m_RenderInfo.DistanceScale;

      /* bound center point adjustment */
      Vector3 v3FinalCenterPoint = boundsToRender.center;
      // Each factor is clamped to [0,1] and maps min..max along its axis: center.x 2, size.x 4 and
      // factor 0.25 give 2 − 2 + 1 = 1; factor 0.5 keeps the centre.
      float x = Mathf.Clamp(m_RenderInfo.BoundingCenterFactors.x, 0f, 1f);
      v3FinalCenterPoint.x += ((v3Size.x / -2f) + (x * v3Size.x));
      float y = Mathf.Clamp(m_RenderInfo.BoundingCenterFactors.y, 0f, 1f);
      v3FinalCenterPoint.y += ((v3Size.y / -2f) + (y * v3Size.y));
      float z = Mathf.Clamp(m_RenderInfo.BoundingCenterFactors.z, 0f, 1f);
      v3FinalCenterPoint.z += ((v3Size.z / -2f) + (z * v3Size.z));

      if (m_bRenderWithOwnCam) {
        m_RenderCamera.transform.position = CalcWorldPosFromPolar(new Vector3(m_RenderInfo.YawAngle, m_RenderInfo.PitchAngle, fToCenterDist),
          v3FinalCenterPoint);
        m_RenderCamera.transform.LookAt(v3FinalCenterPoint);
      } else {
        m_RenderBase.m_PreviewCamera.transform.position = CalcWorldPosFromPolar(new Vector3(m_RenderInfo.YawAngle, m_RenderInfo.PitchAngle, fToCenterDist),
          v3FinalCenterPoint);
        m_RenderBase.m_PreviewCamera.transform.LookAt(v3FinalCenterPoint);
      }

      /* light-source adjustment on orb */
      if (m_RenderBase != null && m_RenderBase.m_Light != null) {
        // The light offset is clamped to yaw [0,360] and pitch [−90,90] before being added to the
        // camera's angles.
        Vector2 v2LightOwnPolar = new Vector2(
          Mathf.Clamp(m_RenderInfo.LightOffsetRotation.x, 0f, 360f),
          Mathf.Clamp(m_RenderInfo.LightOffsetRotation.y, -90f, 90f));
        // The light sits on the same sphere as the camera, shifted by the offset, so an offset of
        // zero places it at the camera's position.
        Vector3 v3LightOwn = CalcWorldPosFromPolar(new Vector3(
          m_RenderInfo.YawAngle + v2LightOwnPolar.x,
          m_RenderInfo.PitchAngle + v2LightOwnPolar.y,
          fToCenterDist), v3FinalCenterPoint);
        Vector3 v3Dir = Vector3.Normalize(v3FinalCenterPoint - v3LightOwn);
        m_RenderBase.m_Light.transform.position = v3LightOwn;
        m_RenderBase.m_Light.transform.rotation = Quaternion.LookRotation(v3Dir);
      }

      /* render data on layer */
      foreach (GameObject gObj in m_ObjectsToRender) {
        // Clones move to layer 31 only for this render, the one layer in the camera's mask.
        CUnityUtils.SetLayerRecursive(gObj, 31);
      }
    }

    if (m_bRenderWithOwnCam) {
      m_RenderCamera.clearFlags = CameraClearFlags.SolidColor;
      m_RenderCamera.backgroundColor = m_RenderInfo.BackgroundColor;
      m_RenderCamera.fieldOfView = m_RenderInfo.FOVDegree;
      m_RenderCamera.Render();
    } else {
      // The shared camera is reconfigured on every call and keeps this texture as its target
      // afterwards.
      m_RenderBase.m_PreviewCamera.enabled = false; /* make sure it's disabled */
      m_RenderBase.m_PreviewCamera.cullingMask = int.MinValue; /* @NOTE: non-TextureRenderer objects will not be rendered */
      m_RenderBase.m_PreviewCamera.targetTexture = m_TargetTexture;
      m_RenderBase.m_PreviewCamera.clearFlags = CameraClearFlags.SolidColor;
      m_RenderBase.m_PreviewCamera.backgroundColor = m_RenderInfo.BackgroundColor;
      m_RenderBase.m_PreviewCamera.fieldOfView = m_RenderInfo.FOVDegree;
      m_RenderBase.m_PreviewCamera.Render();
    }

    /* cleanup */
    foreach (GameObject gObj in m_ObjectsToRender) {
      // The clones return to layer 30 so that renders by other renderers, which also cull to layer
      // 31, do not capture them.
      CUnityUtils.SetLayerRecursive(gObj, 30);
    }
  }

  /*
   * CAM ADJUSTMENET (STATIC)
   */

  /**
   * @Desc Sets up a given Camera (position, rotation, fov) and a Light (position, rotation). Also Collider Bounds will be used depending on Info values.
   * @Remind _light can be null, but _cam can't
   * @Remind Using GO's TextureRenderInfoComponent-data
   * @param _fOffsetYaw is used to rotate around the object without changing the polar yaw value internaly
   */
  public static void AdjustToPreview(Light _light, Camera _cam, GameObject _obj, float _fOffsetYaw)
  {
    // Returns without touching the camera or light when the camera or object is missing, or the
    // object has no TextureRenderInfoComponent.
    if (_cam == null || _obj == null) {
      return;
    }

    TextureRenderInfoComponent TRIC = _obj.GetComponent<TextureRenderInfoComponent>();
    if (TRIC == null) {
      return;
    }

    TextureRenderInfo info = TRIC.RenderInfo;
    if (info == null) {
      return;
    }

    // Only this single object is framed, using its first box collider if present, otherwise its
    // bounds with children.
    Bounds boundsToRender = CalculateWSBounds(_obj);

    Vector3 v3Size = boundsToRender.size;
    float fDiagonalSqr = v3Size.sqrMagnitude;
    float fRadius = v3Size.magnitude / 2f;

    /* compute camera distance */
    float fToCenterDist = Mathf.Sqrt((fDiagonalSqr / (-2f * (Mathf.Cos(info.FOVDegree / 2f * Mathf.Deg2Rad) - 1f))) - (fRadius * fRadius)) / 2f;
    fToCenterDist *= info.DistanceScale;

    /* bound center point adjustment */
    Vector3 v3FinalCenterPoint = boundsToRender.center;
    float x = Mathf.Clamp(info.BoundingCenterFactors.x, 0f, 1f);
    v3FinalCenterPoint.x += ((v3Size.x / -2f) + (x * v3Size.x));
    float y = Mathf.Clamp(info.BoundingCenterFactors.y, 0f, 1f);
    v3FinalCenterPoint.y += ((v3Size.y / -2f) + (y * v3Size.y));
    float z = Mathf.Clamp(info.BoundingCenterFactors.z, 0f, 1f);
    v3FinalCenterPoint.z += ((v3Size.z / -2f) + (z * v3Size.z));

    // The yaw offset is added only here, so orbiting the preview leaves the stored YawAngle
    // unchanged.
    _cam.transform.position = CalcWorldPosFromPolar(new Vector3(info.YawAngle + _fOffsetYaw, info.PitchAngle, fToCenterDist), v3FinalCenterPoint);
    _cam.transform.LookAt(v3FinalCenterPoint);
    // Only position, rotation and FOV are set; clear flags, mask and target stay as the caller
    // left them.
    _cam.fieldOfView = info.FOVDegree;

    /* light-source adjustment on orb */
    if (_light != null) {
      Vector2 v2LightOwnPolar = new Vector2(
        Mathf.Clamp(info.LightOffsetRotation.x, 0f, 360f),
        Mathf.Clamp(info.LightOffsetRotation.y, -90f, 90f));
      // The light follows the same yaw offset, so it keeps its angle relative to the camera while
      // orbiting.
      Vector3 v3LightOwn = CalcWorldPosFromPolar(new Vector3(
        info.YawAngle + _fOffsetYaw + v2LightOwnPolar.x,
        info.PitchAngle + v2LightOwnPolar.y,
        fToCenterDist), v3FinalCenterPoint);
      Vector3 v3Dir = Vector3.Normalize(v3FinalCenterPoint - v3LightOwn);
      _light.transform.position = v3LightOwn;
      _light.transform.rotation = Quaternion.LookRotation(v3Dir);
    }
  }
  public static Bounds CalculateWSBounds(GameObject _obj)
  {
    Bounds boundsToRender = new Bounds();

    if (_obj == null) {
      return boundsToRender;
    }

    // Null yields default zero-size bounds; otherwise a box collider takes precedence over
    // renderer-based bounds.
    if (!CUnityUtils.GetObjectBoundsWorldSpaceByFirstBoxCollider(_obj, ref boundsToRender)) {
      boundsToRender = CUnityUtils.GetObjectBoundsWithChildrenWorldSpace(_obj);
    }
    return boundsToRender;
  }

  /**
   * @brief Converts yaw and pitch (degrees) to radians and wraps them into [0, 2PI)
   */
  public static Vector3 LimitPolarAngles(Vector3 _vPolar)
  {
    // Only x (yaw) and y (pitch) are converted; z stays the distance.
    Vector3 v3Adjusted = _vPolar;
    v3Adjusted.x *= Mathf.Deg2Rad;
    v3Adjusted.y *= Mathf.Deg2Rad;

    // Wraps by whole turns, e.g. pitch −90° is −1.571 rad and becomes 4.712 rad, which has the
    // same sine and cosine.
    while (v3Adjusted.x < 0f) {
      v3Adjusted.x += D_PI;
    }
    while (v3Adjusted.x >= D_PI) {
      v3Adjusted.x -= D_PI;
    }
    while (v3Adjusted.y < 0f) {
      v3Adjusted.y += D_PI;
    }
    while (v3Adjusted.y >= D_PI) {
      v3Adjusted.y -= D_PI;
    }

    return v3Adjusted;
  }

  /// <summary>
  /// Yaw turns from +X towards +Z in the XZ plane and pitch raises towards +Y; the result is the
  /// centre plus distance times that unit direction.
  /// </summary>
  public static Vector3 CalcWorldPosFromPolar(Vector3 _vPolar, Vector3 _vCenterPos)
  {
    Vector3 vPolarRad = LimitPolarAngles(_vPolar);

    float cosy = Mathf.Cos(vPolarRad.x);
    float siny = Mathf.Sin(vPolarRad.x);
    float cosp = Mathf.Cos(vPolarRad.y);
    float sinp = Mathf.Sin(vPolarRad.y);
    Vector3 polX = cosy * Vector3.right * cosp;
    Vector3 polY = sinp * Vector3.up;
    Vector3 polZ = siny * Vector3.forward * cosp;

    // Example: yaw 135, pitch 0 and distance 2 give an offset of (−1.414, 0, 1.414) from the
    // centre.
    return _vPolar.z * (polZ + polX + polY) + _vCenterPos;
  }

  /// <summary>
  /// Draws the same bounds that Render frames; Gizmos draw only when this is called from an
  /// OnDrawGizmos callback.
  /// </summary>
  public void DrawGizmos()
  {
    if (m_ObjectsToRender.Count > 0 && m_bIsCreated) {
      Bounds boundsToRender = CalculateWSBounds();
      Gizmos.DrawWireCube(boundsToRender.center, boundsToRender.size);
    }
  }
}
