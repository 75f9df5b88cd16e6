/*
 * A UI Graphic whose Raycast override ignores the screen point and camera and just returns
 * AllowRaycast. Pointer hit testing on it can therefore be switched on or off at run time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CCMonoBehaviour
{
    public class CUGuiClickable : Graphic
    {
        private bool m_AllowRaycast = true;
        public bool AllowRaycast
        {
            get
            {
                return m_AllowRaycast;
            }
            set
            {
                m_AllowRaycast = value;
            }
        }

        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return m_AllowRaycast;
        }
    }
}
