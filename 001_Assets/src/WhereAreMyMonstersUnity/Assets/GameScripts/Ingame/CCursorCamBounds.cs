/*
 * Every frame, casts rays through the main camera's top-right and bottom-left viewport corners
 * onto the BasePlane layer. It moves two markers to the hit points, which marks the ground area
 * the camera sees.
 */
using System;
using UnityEngine;
public class CCursorCamBounds : MonoBehaviour
{
    public Transform m_topRightMarker;

    public Transform m_bottomLeftMarker;

    private int m_mask;

    private void Update()
    {
        this.m_mask = LayerMask.GetMask(new string[]
        {
            "BasePlane"
        });
        Ray topRightRay = CMainCam.Instance.ViewportPointToRay(new Vector3(1f, 1f));
        Ray bottomLeftRay = CMainCam.Instance.ViewportPointToRay(new Vector3(0f, 0f));
        RaycastHit raycastHit;
        if (Physics.Raycast(topRightRay, out raycastHit, 50f, this.m_mask))
        {
            this.m_topRightMarker.transform.position = raycastHit.point;
        }
        else
        {
            // A corner ray that misses the plane within 50 units throws. When the first ray
            // misses, the bottom-left marker is not updated that frame either.
            throw new Exception("Cannot calculate 3d cam borders");
        }
        if (Physics.Raycast(bottomLeftRay, out raycastHit, 50f, this.m_mask))
        {
            this.m_bottomLeftMarker.transform.position = raycastHit.point;
        }
        else
        {
            throw new Exception("Cannot calculate 3d cam borders");
        }
    }
}
