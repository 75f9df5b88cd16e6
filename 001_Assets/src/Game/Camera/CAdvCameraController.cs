/*
 * Wraps the active Cinemachine brain's output camera and adds three services: a reason bitmask
 * that hides or shows the overhead icon layer, a teleport that makes the next camera change a hard
 * cut, and a callback once the camera has settled. Visibility requests only set bits and start a
 * two-frame countdown. Update then applies the combined result to Camera.main's culling mask when
 * the countdown ends. Awake publishes the instance through CurrentInstance and OnDestroy clears
 * it.
 */
using UnityEngine;
using System.Collections;
using Cinemachine;

namespace Game
{
  public class CAdvCameraController : MonoBehaviour
  {
    public static CAdvCameraController CurrentInstance = null;

    /// <summary>
    /// Each reason is its own bit, so several reasons can hide the icons at once. The layer comes
    /// back only when every reason is lifted.
    /// </summary>
    public enum EOverheadHideReason
    {
      QUEST_DIALOG = 1 << 0,
      SCREEN_FADE = 1 << 1
    }

    private int m_OverheadHideFlags;
    private int m_OverheadIconsVisibilityUpdateDelay;

    /// <summary>
    /// Example: hiding for QUEST_DIALOG and then SCREEN_FADE gives flags 3, and showing
    /// QUEST_DIALOG leaves 2, so the icons stay hidden. A request that changes no bit does not
    /// restart the countdown.
    /// </summary>
    public void SetOverheadIconLayerVisible(bool _visible, EOverheadHideReason _reason)
    {
      int prevFlags = m_OverheadHideFlags;
      if(_visible)
      {
        m_OverheadHideFlags &= ~((int)_reason);
      }
      else
      {
        m_OverheadHideFlags |= (int)_reason;
      }
      if(m_OverheadHideFlags != prevFlags)
      {
        m_OverheadIconsVisibilityUpdateDelay = 2;
      }
    }

    public GameObject GetCurrentCamera()
    {
      Camera activeCam = this.GetCurrentOutputCamera();

      if (activeCam)
      {
        return activeCam.gameObject;
      }

      return null;
    }

    public Camera GetCurrentOutputCamera()
    {
      Camera outputCam;

      // Only the first brain (index 0) is used. Without any brain this logs an error and returns
      // null.
      if (CinemachineCore.Instance.BrainCount > 0)
      {
        outputCam = CinemachineCore.Instance.GetActiveBrain(0).OutputCamera;
      }
      else
      {
        outputCam = null;
        CDralaviaDebug.LogError("Could not retrieve camera. Accessing too early or no Cinemachine camera active in scene.");
      }

      return outputCam;
    }

    /// <summary>
    /// A countdown set to 2 reaches 0 on the second Update, and only then is the mask written,
    /// using the flags set at that moment.
    /// </summary>
    void Update()
    {
      if (m_OverheadIconsVisibilityUpdateDelay > 0)
      {
        m_OverheadIconsVisibilityUpdateDelay--;
        if (m_OverheadIconsVisibilityUpdateDelay <= 0)
        {
          Camera cam = Camera.main;
          if (cam != null)
          {
            const int cOverheadIconsLayerMask = (1 << Constants.LAYER_OVERHEAD_ICONS);
            if (m_OverheadHideFlags == 0)
            {
              cam.cullingMask |= cOverheadIconsLayerMask;
            }
            else
            {
              cam.cullingMask &= ~cOverheadIconsLayerMask;
            }
          }
        }
      }
    }

    public void Teleport ()
    {
      // The GameObject is activated first because Unity cannot start a coroutine on an inactive
      // GameObject.
      this.gameObject.SetActive(true);
      this.StartCoroutine(this._TeleportRoutine());
    }

    IEnumerator _TeleportRoutine()
    {
      // use camera by controller
      if (!GetCurrentCamera())
      {
        CDralaviaDebug.LogError("Cannot teleport camera! Camera not available!");
        yield break;
      }

      CinemachineBrain cinemaBrain = CinemachineCore.Instance.GetActiveBrain(0);
      CinemachineBlendDefinition prevBlend = cinemaBrain.m_DefaultBlend;
      // A zero-length Cut makes the brain jump to the new pose instead of blending across the
      // distance.
      cinemaBrain.m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.Cut, 0.0f);
      yield return null;

      yield return null;

      GameObject vcam = GetCurrentCamera();
      if (vcam)
      {
        vcam.SetActive(false);
        yield return null;
        vcam.SetActive(true);
      }

      // The previous blend is restored only if the routine reaches this line.
      cinemaBrain.m_DefaultBlend = prevBlend;
    }

    public void WhenCameraStoppedMoving(System.Action _callback)
    {
      this.StartCoroutine(this._WhenCameraStoppedMovingRoutine(_callback));
    }
    IEnumerator _WhenCameraStoppedMovingRoutine(System.Action _callback)
    {
      float waitInterval = 0.2f;
      float maxWaitTime = 3.0f;
      WaitForSeconds wait = new WaitForSeconds(waitInterval);
      yield return wait;

      GameObject cam = GetCurrentCamera();
      if (cam == null)
      {
        CDralaviaDebug.LogError("Cannot wait for camera to stop moving because it does not exist?!");
        // The callback still runs when there is no camera, so callers are not left waiting.
        _callback.Invoke();
        yield break;
      }

      float secondsAlreadyWaiting = 0.0f;

      // Because these start at zero, the first sample counts as still only at the origin with zero
      // rotation.
      Vector3 lastPos = Vector3.zero;
      Vector3 lastRot = Vector3.zero;

      // wait until the camera stopped moving
      do
      {
        Vector3 currentPos = cam.transform.position;
        Vector3 currentRot = cam.transform.eulerAngles;

        // The camera counts as stopped when position and Euler angles each moved less than 0.001
        // squared since the last 0.2 s sample. The timeout adds up 0.2 s steps, so it ends after
        // about 16 samples.
        if (secondsAlreadyWaiting > maxWaitTime ||
            ((lastPos - currentPos).sqrMagnitude < 0.001f) && ((lastRot - currentRot).sqrMagnitude < 0.001f))
        {
          _callback.Invoke();
          yield break;
        }
        else
        {
          lastPos = currentPos;
          lastRot = currentRot;
        }

        secondsAlreadyWaiting += waitInterval;
        yield return wait;
      }
      while (true);
    }
    
    void Awake ()
    {
      CurrentInstance = this;
    }

    void OnDestroy ()
    {
      CurrentInstance = null;
    }

    void Reset ()
    {
    }
  }
}
