/*
 * Holds an optional shared preview camera and light that TextureRenderer reuses.
 */
using UnityEngine;

public class TextureRenderBaseComponent : MonoBehaviour
{
  public Camera m_PreviewCamera;
  public Light m_Light;
}
