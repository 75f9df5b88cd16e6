/*
 * Scene component for one continent on the world map. It holds its normal and selected visuals,
 * containers for locations and tracks, camera settings, a navigation grid position and its
 * faction. SetSelected swaps which visual is active, and ColliderEnabled switches the collider
 * that Awake fetched from the same GameObject.
 */
using UnityEngine;

namespace Game
{
    public class CVisWorldContinent : MonoBehaviour
    {
        public GameObject GONormal;
        public GameObject GOSelected;
        public Transform Locations;
        public Transform Tracks;
        public Transform CameraTarget;
        public float OverrideCamRadius = -1.0f;
        public float OverrideCamRoll = -1.0f;
        public Vector2Int NaviGridPos;

        /// <summary>
        /// Unity does not save this field, so it has to be assigned at runtime.
        /// </summary>
        [System.NonSerialized]
        public int SequenceIdx;

        private Collider m_Collider;

        public CTypes.EFaction Faction = CTypes.EFaction.NONE;

        private void Awake()
        {
            // ColliderEnabled needs a Collider on this GameObject; without one, m_Collider stays
            // null and the property throws.
            m_Collider = GetComponent<Collider>();
        }

        public void SetSelected(bool _selected)
        {
            // The two objects are toggled in opposite directions, so exactly one is active after
            // the call.
            GONormal.SetActive(!_selected);
            GOSelected.SetActive(_selected);
        }

        public bool ColliderEnabled
        {
            get
            {
                return m_Collider.enabled;
            }
            set
            {
                m_Collider.enabled = value;
            }
        }
    }
}
