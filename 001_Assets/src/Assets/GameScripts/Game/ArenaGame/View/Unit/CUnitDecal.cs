/*
 * Sets the decal material's enemy toggle to 1 for enemies, else 0.
 */
using UnityEngine;

public class CUnitDecal : MonoBehaviour
{
    public Renderer m_renderer;

    public void Initialize(bool _enemy)
    {
        m_renderer.material.SetInt("_EnemyToggle", (_enemy) ? 1 : 0);
    }
}
