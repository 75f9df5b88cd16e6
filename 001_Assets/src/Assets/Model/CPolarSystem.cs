using UnityEngine;

/// <summary>
/// Spherical coordinates around this object's position: x = azimuth and y = polar angle from the up axis
/// (radians), z = radius, w = camera roll (radians). Places cameras on the sphere looking at the centre.
/// </summary>
public class CPolarSystem : MonoBehaviour
{
    private Vector3 m_center;

    public void Init()
    {
        m_center = transform.position;
    }

    public void SetPolarCoords4Cam(GameObject _cam, Vector4 _polar)
    {
        Vector3 dir = new Vector3(Mathf.Sin(_polar.y) * Mathf.Cos(_polar.x), Mathf.Cos(_polar.y), Mathf.Sin(_polar.y) * Mathf.Sin(_polar.x));
        _cam.transform.position = m_center + dir * _polar.z;
        _cam.transform.rotation = Quaternion.LookRotation(-dir, Vector3.up) * Quaternion.Euler(0f, 0f, _polar.w * Mathf.Rad2Deg);
    }

    public Vector2 FetchPolarCoords2(GameObject _target)
    {
        Vector3 dir = (_target.transform.position - m_center).normalized;
        return new Vector2(Mathf.Atan2(dir.z, dir.x), Mathf.Acos(Mathf.Clamp(dir.y, -1f, 1f)));
    }
}
