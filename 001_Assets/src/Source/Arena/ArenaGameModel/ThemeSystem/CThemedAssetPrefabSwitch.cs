/*
 * Shows one faction-specific prefab by rebuilding a container's children on every theme change.
 */
using UnityEngine;

using Game.Arena;


namespace Game.Arena
{
    public class CThemedAssetPrefabSwitch : CThemedComponentMap<Transform>
    {
        //Inspector
        [SerializeField]
        private Transform m_container;

        //Implementation of CThemedAssetBase
        protected override void OnThemeChanged()
        {
            // Without a container, it logs an error and leaves the scene untouched.
            if (!m_container)
            {
                "Please provide a container".LogError();
                return;
            }

            // All existing children are destroyed first. With the default container, which is this
            // object's own transform, any other children are removed as well. A faction with no
            // prefab leaves the container empty.
            m_container.DestroyAllChildren();
            
            Transform appearance = GetAppearance(Faction);
            if (appearance)
            {
                GameObjectExtensions.Instantiate(appearance.gameObject, m_container);
            }
        }

        //Private
        private void FetchContainer()
        {
            // Runs from OnValidate and Reset, so in the editor the container falls back to this
            // object's transform.
            if (m_container == null)
            {
                m_container = transform;
            }
        }

        //Mono
        protected override void OnValidate()
        {
            base.OnValidate();

            FetchContainer();
        }
        protected override void Reset()
        {
            base.Reset();

            FetchContainer();
        }
    }
}
