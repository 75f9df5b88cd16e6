/*
 * Marks the nearest CUGuiClippingMask on itself or a parent for reapplication, retrying every
 * Update until one is found and then stopping.
 */
using UnityEngine;


public class CUGuiClippingMaskSetter : MonoBehaviour
{
    bool m_CouldApply = false;

    void Awake()
    {
        this.TryApply();
    }

    void TryApply()
    {
        var rClippingMask = this.GetComponentInParent<CUGuiClippingMask>();
        if (rClippingMask != null)
        {
            rClippingMask.NeedsApply = true;
            this.m_CouldApply = true;
        }
    }

    void Update()
    {
        if (!this.m_CouldApply)
        {
            this.TryApply();
        }
    }
}
