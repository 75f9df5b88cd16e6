using UnityEngine;

/// <summary>
/// Marks the arena's main camera; other scripts reach it through Instance.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CMainCam : MonoBehaviour
{
    public static Camera Instance { get; private set; }

    private void Awake()
    {
        Instance = GetComponent<Camera>();
    }

    private void OnDestroy()
    {
        if (Instance == GetComponent<Camera>())
        {
            Instance = null;
        }
    }
}
