using UnityEngine;

/// <summary>
/// An object shown in the UI through its own camera: it is moved to a layer of its own that only its camera
/// renders, into the render texture that a CShotRenderer displays.
/// </summary>
public class CEntityShot : MonoBehaviour
{
    public Camera m_camera;

    public string Layer { get; private set; }

    public void Initialize(string _layer)
    {
        Layer = _layer;
        int layer = LayerMask.NameToLayer(_layer);
        SetLayerRecursively(gameObject, layer);
        m_camera.cullingMask = 1 << layer;
    }

    public void SetRenderTexture(RenderTexture _renderTexture)
    {
        m_camera.targetTexture = _renderTexture;
    }

    protected void SetLayerRecursively(GameObject _go, int _layer)
    {
        _go.layer = _layer;
        foreach (Transform child in _go.transform)
        {
            SetLayerRecursively(child.gameObject, _layer);
        }
    }
}
