/*
 * Camera-follow mode: while enabled, Update copies the focus target's position into the camera
 * target every frame. Activate sets the target and enables the component, and DeActivate disables
 * it and clears the target.
 */
using UnityEngine;
using Cinemachine;

public class CCamMovableFocus : MonoBehaviour
{
    public Transform                            m_camTarget;
    private Transform                           m_focusTarget;

	
    private void Start()
    {
    }

    private void Update()
    {
        // A null target leaves the camera target where it was.
        if (m_focusTarget != null)
        {
            m_camTarget.position = m_focusTarget.position;
        }
    }

    internal void Activate(Transform _transform)
    {
        m_focusTarget = _transform;
        enabled = true;
    }

    internal void DeActivate()
    {
        enabled = false;
        m_focusTarget = null;
    }
}
