/*
 * Clips every Graphic under this RectTransform to the object's screen rectangle through a material
 * vector named _ScissorRect. Each Graphic's material is replaced once by a copy whose name starts
 * with scis, so the material it started with is not changed, and that copy then receives the
 * rectangle in normalised device units. OnEnable and OnResolutionChanged only raise NeedsApply,
 * and the actual work runs in the next LateUpdate; UpdateScissorRectOnObjects refreshes given
 * objects without creating copies.
 */
using UnityEngine;


using Screen = UnityEngine.Screen;
using Object = UnityEngine.Object;

using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class CUGuiClippingMask : MonoBehaviour
{
    private RectTransform m_Transform = null;

    private Vector4 m_ShaderRect = new Vector4();
    private Rect m_VisibleRect = new Rect();

    //
    //------------------------------------------------------------
    //

    bool m_NeedsApply = true;


    /// <summary>
    /// Starts true, although Awake applies at once anyway; only the end of ApplyAll clears it.
    /// </summary>
    public bool NeedsApply
    {
        get
        {
            return this.m_NeedsApply;
        }
        set
        {
            this.m_NeedsApply = value;
        }
    }

    //
    //------------------------------------------------------------
    //

    void Awake()
    {
        this.m_Transform = this.GetComponent<RectTransform>();
        this.ApplyAll();
    }

    //
    //------------------------------------------------------------
    //

    void OnEnable()
    {
        this.NeedsApply = true;
    }

    //
    //------------------------------------------------------------
    //
    void OnDestroy()
    {
    }

    //
    //------------------------------------------------------------
    //

    public void LateUpdate()
    {
        if (this.NeedsApply)
        {
            this.ApplyAll();
        }
    }

    //
    //------------------------------------------------------------
    //

    void OnResolutionChanged()
    {
        this.NeedsApply = true;
    }

    //
    //------------------------------------------------------------
    //

    private static Rect ConstructHelper(RectTransform _Element)
    {
        // Local rect scaled by the parent canvas scale factor and offset by the world position,
        // giving the rectangle in screen pixels.
        var rect = _Element.rect;
        var canvas = CUnityUtils.FindScriptInParent<UnityEngine.Canvas>(_Element.gameObject);
        rect.position = rect.position * canvas.scaleFactor;
        rect.width = rect.width * canvas.scaleFactor;
        rect.height = rect.height * canvas.scaleFactor;
        rect.position = rect.position + (Vector2)_Element.position;
        return rect;
    }

    //
    //------------------------------------------------------------
    //

    private void UpdateClipRect(Rect _VisibleRect)
    {
        this.m_VisibleRect = _VisibleRect;

        // Maps pixels to -1..1 per axis by dividing by half the screen size and subtracting 1; on
        // a 1920 by 1080 screen, xMin 480 and xMax 1440 become -0.5 and 0.5. The vector holds
        // xMin, xMax, yMin and yMax in x, y, z and w.
        Vector2 ScreenSize = new Vector2((float)(Screen.width), (float)(Screen.height));
        ScreenSize*=0.5f;

        this.m_ShaderRect = new Vector4();

        this.m_ShaderRect.x = this.m_VisibleRect.xMin / ScreenSize.x;
        this.m_ShaderRect.y = this.m_VisibleRect.xMax / ScreenSize.x;
        this.m_ShaderRect.z = this.m_VisibleRect.yMin / ScreenSize.y;
        this.m_ShaderRect.w = this.m_VisibleRect.yMax / ScreenSize.y;

        this.m_ShaderRect.x -= 1;
        this.m_ShaderRect.y -= 1;
        this.m_ShaderRect.z -= 1;
        this.m_ShaderRect.w -= 1;
    }

    //
    //------------------------------------------------------------
    //

    public void UpdateClipRect()
    {
        this.UpdateClipRect(CUGuiClippingMask.ConstructHelper(this.transform as RectTransform));
    }

    //
    //------------------------------------------------------------
    //

    public void ApplyAll()
    {
        this.UpdateClipRect();
        // Includes inactive children, so objects hidden now are already clipped when they are
        // shown.
        var rGraphics = this.GetComponentsInChildren<Graphic>(true);
        for (int i = 0; i < rGraphics.Length; i++)
        {
            var rMaterial = rGraphics[i].material;
            if (rMaterial != null)
            {
                // The scis prefix marks a copy made here, so each material is copied only once and
                // later calls just set the vector.
                if (!rMaterial.name.StartsWith("scis"))
                {
                    string newName = "scis" + rMaterial;
                    rMaterial = new Material(rMaterial);
                    rMaterial.name = newName;
                    rGraphics[i].material = rMaterial;
                }
                rMaterial.SetVector("_ScissorRect", this.m_ShaderRect);
            }
            else
            {
                CDralaviaDebug.LogError("CanvasRenderer: " + rGraphics[i].name + " is missing a material!");
            }
        }
        // Cleared last, so LateUpdate does nothing more until the flag is raised again.
        this.m_NeedsApply = false;
    }

    public void UpdateScissorRectOnObjects(System.Collections.Generic.List<GameObject> _objects, bool _bOnlyIsObjVisible)
    {
        this.UpdateClipRect();
        foreach (GameObject lGameObject in _objects)
        {
            // With _bOnlyIsObjVisible set, objects inactive in the hierarchy are skipped entirely.
            if ((!_bOnlyIsObjVisible)
                ||(lGameObject.activeInHierarchy) )
            {
                var rGraphics = lGameObject.GetComponentsInChildren<Graphic>(true);
                for (int i = 0; i < rGraphics.Length; i++)
                {
                    var rMaterial = rGraphics[i].material;
                    if (rMaterial != null)
                    {
                        // Only materials already copied by ApplyAll are updated and unprefixed
                        // ones are left alone, so this affects a graphic only after ApplyAll has
                        // processed it.
                        if (rMaterial.name.StartsWith("scis"))
                        {
                            rMaterial.SetVector("_ScissorRect", this.m_ShaderRect);
                        }
                    }
                    else
                    {
                        CDralaviaDebug.LogError("CanvasRenderer: " + rGraphics[i].name + " is missing a material!");
                    }
                }
            }
        }
    }
}
