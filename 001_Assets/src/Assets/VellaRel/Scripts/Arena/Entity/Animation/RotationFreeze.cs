using UnityEngine;

/// <summary>
/// Keeps the world rotation the object had when the component was added, whatever its parent does.
/// </summary>
public class RotationFreeze : MonoBehaviour
{
    private Quaternion m_rotation;

    private void Awake()
    {
        m_rotation = transform.rotation;
    }

    private void LateUpdate()
    {
        transform.rotation = m_rotation;
    }
}
