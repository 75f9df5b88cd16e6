/*
 * Camera mode that copies the target's position into the focus transform once on activation and
 * then shows the virtual camera. The focus does not follow the target afterwards; DeActivate hides
 * the camera again.
 */
using UnityEngine;
using Cinemachine;

public class CCamEntityOrbiter : MonoBehaviour
{
    public CinemachineVirtualCamera             m_cam;
    public Transform                            m_focusTarget;

    internal void Activate(Transform _target)
    {
        m_focusTarget.transform.position = _target.position;
        m_cam.gameObject.SetActive(true);
        enabled = true;
    }

    internal void DeActivate()
    {
        enabled = false;
        m_cam.gameObject.SetActive(false);
    }
}
