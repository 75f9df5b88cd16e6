/*
 * Drives the alpha of every Graphic in a UI subtree from four alpha channels combined by
 * multiplication, each channel used as is, inverted, ignored or copied from an enclosing fade
 * helper. In immediate mode a channel change recomputes the alpha at once; otherwise LateUpdate
 * eases toward the target every frame. The result is written down the hierarchy until another fade
 * helper is met, which takes over its own subtree after receiving the derived channels. All live
 * helpers are kept in a static set.
 */
using UnityEngine;


using Object = UnityEngine.Object;

using UnityEngine.UI;

/// <summary>
/// Marker component: a Graphic on the same object keeps its own alpha, though its children are
/// still visited.
/// </summary>
public class CUGuiIgnoredByFadeHelper : MonoBehaviour
{
}

[ExecuteInEditMode]
public class CUGuiFadeHelper : MonoBehaviour  
{
    //
    //------------------------------------------------------------
    //
    public enum EUsage
    {
        /// <summary>
        /// Per-channel rule: NORMAL uses the alpha as is, REVERSED uses 1 minus it, IGNORE counts
        /// as 1, DERIVE copies the channel from the enclosing helper, and REVERSED_DERIVE copies
        /// and then inverts it.
        /// </summary>
        NORMAL,
        REVERSED,
        IGNORE,
        DERIVE,
        REVERSED_DERIVE
    };

    //
    //------------------------------------------------------------
    //

    [SerializeField]
    private EUsage m_Usage0;
    [SerializeField]
    private EUsage m_Usage1;
    [SerializeField]
    private EUsage m_Usage2;
    [SerializeField]
    private EUsage m_Usage3;

    //
    //------------------------------------------------------------
    //

    [SerializeField]
    private float m_Alpha0 = 1.0f;
    [SerializeField]
    private float m_Alpha1 = 1.0f;
    [SerializeField]
    private float m_Alpha2 = 1.0f;
    [SerializeField]
    private float m_Alpha3 = 1.0f;

    //
    //------------------------------------------------------------
    //

    [SerializeField]
    private bool m_ImmediateMode;

    [SerializeField]
    private float m_fSpeed = 0.1f;

    [SerializeField]
    private bool m_AdjustRaycast;

    [SerializeField]
    private bool m_Recursive = true;

    //
    //------------------------------------------------------------
    //

    // for color.a
    private float m_CurrentAlpha = -1;

    //
    //------------------------------------------------------------
    //

    static System.Collections.Generic.HashSet<CUGuiFadeHelper> s_FadeHelpers = new System.Collections.Generic.HashSet<CUGuiFadeHelper>();

    //
    //------------------------------------------------------------
    //

    public static System.Collections.Generic.HashSet<CUGuiFadeHelper> FadeHelpers
    {
        get
        {
            return CUGuiFadeHelper.s_FadeHelpers;
        }
    }

    public void Awake()
    {
        // The static set holds every helper between Awake and OnDestroy; since the class runs in
        // edit mode, editor instances are included too.
        CUGuiFadeHelper.s_FadeHelpers.Add(this);
    }

    public void OnDestroy()
    {
        CUGuiFadeHelper.s_FadeHelpers.Remove(this);
    }

    //
    //------------------------------------------------------------
    //

    public bool ImmediateMode
    {
        get
        {
            return m_ImmediateMode;
        }
        set
        {
            m_ImmediateMode = value;
        }
    }

    //
    //------------------------------------------------------------
    //


    public float Speed
    {
        get
        {
            return m_fSpeed;
        }
        set
        {
            // Limits the easing fraction per frame to 0..1; a value set in the inspector bypasses
            // this clamp, though Mathf.Lerp clamps its fraction anyway.
            m_fSpeed = Mathf.Clamp(value, 0.0f, 1.0f);
        }
    }

    //
    //------------------------------------------------------------
    //
    public bool AdjustRaycast
    {
        get
        {
            return m_AdjustRaycast;
        }
        set
        {
            m_AdjustRaycast = value;
        }
    }

    //
    //------------------------------------------------------------
    //
    public bool Recursive
    {
        get
        {
            return m_Recursive;
        }
        set
        {
            m_Recursive = value;
        }
    }

    //
    //------------------------------------------------------------
    //
    public EUsage Usage0
    {
        get
        {
            return this.m_Usage0;
        }
        set
        {
            this.m_Usage0 = value;
        }
    }
    //
    //------------------------------------------------------------
    //
    public EUsage Usage1
    {
        get
        {
            return this.m_Usage1;
        }
        set
        {
            this.m_Usage1 = value;
        }
    }
    //
    //------------------------------------------------------------
    //
    public EUsage Usage2
    {
        get
        {
            return this.m_Usage2;
        }
        set
        {
            this.m_Usage2 = value;
        }
    }
    //
    //------------------------------------------------------------
    //
    public EUsage Usage3
    {
        get
        {
            return this.m_Usage3;
        }
        set
        {
            this.m_Usage3 = value;
        }
    }

    //
    //------------------------------------------------------------
    //

    public void SetAlpha(int _idx, float _value)
    {
        // Indices outside 0 to 3 are ignored.
        switch (_idx)
        {
            case 0:
                this.Alpha0 = _value;
                break;
            case 1:
                this.Alpha1 = _value;
                break;
            case 2:
                this.Alpha2 = _value;
                break;
            case 3:
                this.Alpha3 = _value;
                break;
        }
    }

    //
    //------------------------------------------------------------
    //

    public float Alpha0
    {
        get
        {
            return this.m_Alpha0;
        }
        set
        {
            this.m_Alpha0 = value;
            // Passes the mode flag, so in eased mode the setter only stores the value and
            // LateUpdate picks it up.
            this.UpdateAlphaValue(m_ImmediateMode);
        }
    }
    public float Alpha1
    {
        get
        {
            return this.m_Alpha1;
        }
        set
        {
            this.m_Alpha1 = value;
            this.UpdateAlphaValue(m_ImmediateMode);
        }
    }
    public float Alpha2
    {
        get
        {
            return this.m_Alpha2;
        }
        set
        {
            this.m_Alpha2 = value;
            this.UpdateAlphaValue(m_ImmediateMode);
        }
    }

    public float Alpha3
    {
        get
        {
            return this.m_Alpha3;
        }
        set
        {
            this.m_Alpha3 = value;
            this.UpdateAlphaValue(m_ImmediateMode);
        }
    }

    //
    //------------------------------------------------------------
    //

    void UpdateAlphaValue(bool _ImmediateMode)
    {
        // Setters pass false in eased mode, deferring the work; LateUpdate passes true in eased
        // mode, while setters and SetDerivedValues pass true in immediate mode.
        if (!_ImmediateMode)
        {
            return;
        }

        // The previous value starts at -1; in eased mode the first LateUpdate lerps from it, so -1
        // toward 1 at speed 0.1 gives -0.8, which the snap below turns into 0.
        var rOldAlpha = this.m_CurrentAlpha;
        var rAlpha0 = this.m_Alpha0;
        if ((this.m_Usage0 == EUsage.REVERSED) || (this.m_Usage0 == EUsage.REVERSED_DERIVE))
        {
            rAlpha0 = 1 - this.m_Alpha0;
        }
        else if (this.m_Usage0 == EUsage.IGNORE)
        {
            rAlpha0 = 1;
        }
        var rAlpha1 = this.m_Alpha1;
        if ((this.m_Usage1 == EUsage.REVERSED) || (this.m_Usage1 == EUsage.REVERSED_DERIVE))
        {
            rAlpha1 = 1 - this.m_Alpha1;
        }
        else if (this.m_Usage1 == EUsage.IGNORE)
        {
            rAlpha1 = 1;
        }
        var rAlpha2 = this.m_Alpha2;
        if ((this.m_Usage2 == EUsage.REVERSED) || (this.m_Usage2 == EUsage.REVERSED_DERIVE))
        {
            rAlpha2 = 1 - this.m_Alpha2;
        }
        else if (this.m_Usage2 == EUsage.IGNORE)
        {
            rAlpha2 = 1;
        }
        var rAlpha3 = this.m_Alpha3;
        if ((this.m_Usage3 == EUsage.REVERSED) || (this.m_Usage3 == EUsage.REVERSED_DERIVE))
        {
            rAlpha3 = 1 - this.m_Alpha3;
        }
        else if (this.m_Usage3 == EUsage.IGNORE)
        {
            rAlpha3 = 1;
        }

        // Channels multiply, for example NORMAL 0.8 with REVERSED 0.3 and two IGNORE channels
        // gives 0.8 × 0.7 × 1 × 1 = 0.56.
        this.m_CurrentAlpha = rAlpha0 * rAlpha1 * rAlpha2 * rAlpha3;

        // lerp
        if (!this.m_ImmediateMode)
        {
            // The test reads the field, not the argument: in eased mode each LateUpdate moves by
            // Speed times the remaining distance, so from 0.5 toward 1 at speed 0.1 the next value
            // is 0.55.
            this.m_CurrentAlpha = Mathf.Lerp(rOldAlpha, this.m_CurrentAlpha, this.Speed);
        }

        // snap
        if (this.m_CurrentAlpha >= 0.95f)
        {
            // Snapping ends the easing, which would otherwise only approach its target: values at
            // or above 0.95 become 1 and values at or below 0.05 become 0.
            this.m_CurrentAlpha = 1.0f;
        }
        if (this.m_CurrentAlpha <= 0.05f)
        {
            this.m_CurrentAlpha = 0;
        }

        UpdateAlpha(this.transform, this, 0);
    }


    public void ForceUpdateAlpha()
    {
        // Rewrites the current alpha down the hierarchy without recomputing it from the channels.
        UpdateAlpha(this.transform, this, 0);
    }

    void UpdateAlpha(Transform _Parent, CUGuiFadeHelper _This, int _RecursionDepth)
    {
        // Depth 0 is this helper's own object; a descendant carrying its own helper receives the
        // derived channels instead, and its branch is not walked further from here.
        if (_RecursionDepth > 0)
        {
            var rFadeHelper = _Parent.GetComponent<CUGuiFadeHelper>();
            if (rFadeHelper)
            {
                rFadeHelper.SetDerivedValues(_This);
                return;
            }
        }
        var rgGraphic = _Parent.GetComponent<Graphic>();
        if ((rgGraphic != null)
         && (_Parent.GetComponent<CUGuiIgnoredByFadeHelper>() == null))
        {
            var rColor = rgGraphic.color;
            // Replaces the graphic's alpha rather than multiplying it, and leaves its RGB
            // unchanged.
            rColor.a = this.m_CurrentAlpha;
            rgGraphic.color = rColor;
        }

        if (m_AdjustRaycast)
        {
            // Adds a CIgnoreRaycast filter where needed and lets raycasts through only above 0.95;
            // after the snap that means fully opaque, so partly faded elements are not hit.
            if (rgGraphic != null || _Parent.GetComponent<Selectable>())
            {
                var rIgnoreComponent = _Parent.GetComponent<CIgnoreRaycast>();
                if (rIgnoreComponent == null)
                {
                    rIgnoreComponent = _Parent.gameObject.AddComponent<CIgnoreRaycast>();
                }
                rIgnoreComponent.RaycastEnabled = this.m_CurrentAlpha > 0.95f;
            }
        }

        // Without Recursive only this object is affected, and nested helpers receive no derived
        // values.
        if (this.m_Recursive)
        {
            for (int i = 0; i < _Parent.childCount; ++i)
            {
                var rChild = _Parent.transform.GetChild(i);
                if (rChild != null && rChild.gameObject != null)
                {
                    UpdateAlpha(rChild, _This, _RecursionDepth + 1);
                }
            }
        }
    }

    void SetDerivedValues(CUGuiFadeHelper _FadeHelper)
    {
        // Copies only the channels marked DERIVE or REVERSED_DERIVE, reading the source's raw
        // channel values; any inversion happens later in UpdateAlphaValue.
        if ((m_Usage0 == EUsage.DERIVE) || (m_Usage0 == EUsage.REVERSED_DERIVE))
        {
            this.m_Alpha0 = _FadeHelper.Alpha0;
        }
        if ((m_Usage1 == EUsage.DERIVE) || (m_Usage1 == EUsage.REVERSED_DERIVE))
        {
            this.m_Alpha1 = _FadeHelper.Alpha1;
        }
        if ((m_Usage2 == EUsage.DERIVE) || (m_Usage2 == EUsage.REVERSED_DERIVE))
        {
            this.m_Alpha2 = _FadeHelper.Alpha2;
        }
        if ((m_Usage3 == EUsage.DERIVE) || (m_Usage3 == EUsage.REVERSED_DERIVE))
        {
            this.m_Alpha3 = _FadeHelper.Alpha3;
        }
        // In immediate mode the new values are pushed through this helper's subtree at once; in
        // eased mode its own LateUpdate applies them.
        if (this.m_ImmediateMode)
        {
            this.UpdateAlphaValue(true);
        }
    }

    public void LateUpdate()
    {
        if (!this.m_ImmediateMode)
        {
            this.UpdateAlphaValue(true);
        }
    }
}
