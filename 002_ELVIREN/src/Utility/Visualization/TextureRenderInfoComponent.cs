using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class TextureRenderInfoComponent : MonoBehaviour
{
  [SerializeField]
  private TextureRenderInfo m_RenderInfo = new TextureRenderInfo();/* this is valid object on creation */
  public TextureRenderInfo RenderInfo { get { return m_RenderInfo; } }

  [NonSerialized]
  public static Dictionary<string, RenderTexture> s_PrecacheList = new Dictionary<string, RenderTexture>();
  private TextureRenderer m_TextureRenderer = null;

  /*
   * PUBLIC STATIC
   */

  /**
   * @brief @static Returns the precached image for the object's name (without "(Clone)") or null
   */
  public static RenderTexture TryFetchPrecacheImage(GameObject _obj)
  {
    if (_obj == null) { return null; }
    if (_obj.GetComponent<TextureRenderInfoComponent>() == null) { return null; }

    // "Orb(Clone)" and "Orb" map to the same entry.
    string strObjName = _obj.name.Replace("(Clone)", "");
    RenderTexture tex;
    // Can still return null when the key exists but only holds a reservation.
    if (!s_PrecacheList.TryGetValue(strObjName, out tex)) { return null; }
    return tex;
  }

  /*
   * COMPONENT STUFF
   */

  public void Awake()
  {
    DoPrecachRender();
  }
  public void OnDestroy()
  {
  }

  /*
   * RENDERING STUFF
   */
  
  private void DoPrecachRender()
  {
    if (m_TextureRenderer != null) {
      return;
    }

    string actualObjectName = gameObject.name.Replace("(Clone)", "");
    if (s_PrecacheList.Keys.Contains(actualObjectName)) {
      return;/* already rendered */
    }
    // Reserving the key before AddGameObject matters. Instantiating this object runs Awake on the
    // copy, and the copy's name maps to this key, so it returns early instead of recursing.
    s_PrecacheList.Add(actualObjectName, null); /* state occupied */

    m_TextureRenderer = new TextureRenderer(m_RenderInfo);
    m_TextureRenderer.AddGameObject(gameObject, Vector3.zero);
    m_TextureRenderer.Render();

    /* @NOTE: Calling here "LinkOutTextureAndDestroy" is okay as we create new RenderObj its tied to it using ink-and-destroy */
    RenderTexture writeTex = m_TextureRenderer.LinkOutTextureAndDestroy;
    s_PrecacheList[actualObjectName] = writeTex;

    m_TextureRenderer = null;
  }
}
