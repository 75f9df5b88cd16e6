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
        Ray ray = CMainCam.Instance.ViewportPointToRay(new Vector3(1f, 1f));
        Ray ray2 = CMainCam.Instance.ViewportPointToRay(new Vector3(0f, 0f));
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, 50f, this.m_mask))
        {
            this.m_topRightMarker.transform.position = raycastHit.point;
        }
        else
        {
            throw new Exception("Cannot calculate 3d cam borders");
        }
        if (Physics.Raycast(ray2, out raycastHit, 50f, this.m_mask))
        {
            this.m_bottomLeftMarker.transform.position = raycastHit.point;
        }
        else
        {
            throw new Exception("Cannot calculate 3d cam borders");
        }
    }
}
