/*
 * A UI raycast filter that accepts a pointer only inside a cached screen rectangle, or anywhere
 * when the rect test is overridden, and in both cases only while raycasts are enabled. The
 * rectangle comes either from a RectTransform, converted to screen pixels in Awake, in Recalc or
 * in the RectTransform setter, or from a Rect set by hand.
 */
using UnityEngine;


public class CIgnoreRaycastRect : MonoBehaviour, ICanvasRaycastFilter
{

    [SerializeField]
    private bool m_RaycastEnabled;

    [SerializeField]
    private bool m_OverrideRectTest;

    [SerializeField]
    private RectTransform m_RectTransform;

    /// <summary>
    /// Screen-space rectangle used by the hit test; it is not refreshed when the RectTransform
    /// later moves or resizes, so Recalc has to be called after such layout changes.
    /// </summary>
    private Rect m_Rect;

    //
    //------------------------------------------------------------
    //
    public bool RaycastEnabled
    {
        get
        {
            return m_RaycastEnabled;
        }
        set
        {
            m_RaycastEnabled = value;
        }
    }

    //
    //------------------------------------------------------------
    //
    public bool OverrideRectTest
    {
        get
        {
            return m_OverrideRectTest;
        }
        set
        {
            m_OverrideRectTest = value;
        }
    }
    //
    //------------------------------------------------------------
    //

    public RectTransform RectTransform
    {
        get
        {
            return m_RectTransform;
        }
        set
        {
            m_RectTransform = value;
            Recalc();
        }
    }
    //
    //------------------------------------------------------------
    //


    public Rect Rect
    {
        get
        {
            return m_Rect;
        }
        set
        {
            m_Rect = value;
            // Recalc overwrites the rect whenever a RectTransform is assigned, so a hand-set rect
            // only holds while no RectTransform is present.
            CDralaviaDebug.Assert(this.m_RectTransform == null, "m_RectTransform need to be null if you want to set rect manually!");
        }
    }

    //
    //------------------------------------------------------------
    //
    void Awake()
    {
        Recalc();
    }


    //
    //------------------------------------------------------------
    //

    public void Recalc()
    {
        if (m_RectTransform != null)
        {
            m_Rect = ConstructHelper(m_RectTransform);
        }
    }

    //
    //------------------------------------------------------------
    //
    private static Rect ConstructHelper(RectTransform _Element)
    {
        // Scales the local rect by the parent canvas scale factor, then offsets it by the
        // element's world position; for example rect (-50,-25,100,50) with scale 2 and position
        // (400,300) gives (300,250,200,100). Without a canvas the error is logged and the rect is
        // only offset, not scaled.
        var rRect = _Element.rect;
        var rCanvas = _Element.GetComponentInParent<Canvas>();
        if (rCanvas != null)
        {
            rRect.position = rRect.position * rCanvas.scaleFactor;
            rRect.width = rRect.width * rCanvas.scaleFactor;
            rRect.height = rRect.height * rCanvas.scaleFactor;
        }
        else
        {
            CDralaviaDebug.LogError("Canvas should not be null!");
        }
        rRect.position = rRect.position + (Vector2)_Element.position;
        return rRect;
    }
    //
    //------------------------------------------------------------
    //


    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        // Raycasts disabled reject every point; otherwise the point must lie inside the rect
        // unless the override accepts any point.
        return (m_Rect.Contains(screenPoint)||m_OverrideRectTest)&&
            m_RaycastEnabled;
    }
}
