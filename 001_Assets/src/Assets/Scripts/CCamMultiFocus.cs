/*
 * Camera mode that frames several transforms at once. Activate turns each transform into a
 * Cinemachine target-group entry with the same weight and radius taken from the inspector fields,
 * then shows the virtual camera. DeActivate hides the camera but leaves the group's targets in
 * place.
 */
using UnityEngine;
using Cinemachine;

public class CCamMultiFocus : MonoBehaviour
{
    public float                                m_weight = 1.0f;
    public float                                m_radius = 3.0f;

    public CinemachineVirtualCamera             m_cam;
    public CinemachineTargetGroup               m_targetGroup;

	
    private void Start()
    {
    }

    private void Update()
    {
    }

    internal void Activate(Transform[] _transforms)
    {
        // The array matches the input length, so an empty input leaves the target group with no
        // targets.
        CinemachineTargetGroup.Target[] targets = new CinemachineTargetGroup.Target[_transforms.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            CinemachineTargetGroup.Target t = new CinemachineTargetGroup.Target();
            t.target = _transforms[i];
            t.weight = m_weight;
            t.radius = m_radius;

            targets.SetValue(t, i);
        }

        // Assigning the whole array replaces any targets set by an earlier Activate call.
        m_targetGroup.m_Targets = targets;
        enabled = true;
        m_cam.gameObject.SetActive(true);
    }

    internal void DeActivate()
    {
        enabled = false;
        m_cam.gameObject.SetActive(false);
    }
}
