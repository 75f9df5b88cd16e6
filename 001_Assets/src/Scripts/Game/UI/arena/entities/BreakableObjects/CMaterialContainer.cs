using UnityEngine;

/// <summary>
/// Holds the material a themed object switches to (e.g. the fade-out material of a breakable wall).
/// </summary>
public class CMaterialContainer : MonoBehaviour
{
    [SerializeField] private Material m_material;

    public Material Get()
    {
        return m_material;
    }
}
