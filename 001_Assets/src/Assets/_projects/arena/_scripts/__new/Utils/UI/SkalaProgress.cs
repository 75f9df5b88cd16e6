/*
 * Turns a needle between -85 and 85 degrees of yaw for a value clamped to 0..1; for example, 0.5
 * gives 0.
 */
using UnityEngine;

public class SkalaProgress : MonoBehaviour
{
    public Transform m_pin;

    public void SetPercent(float _perc)
    {
        _perc = Mathf.Clamp01(_perc);

        float rotation = 170 * _perc - 85;
        m_pin.localRotation = Quaternion.Euler(-90, rotation, 0);
    }
}
