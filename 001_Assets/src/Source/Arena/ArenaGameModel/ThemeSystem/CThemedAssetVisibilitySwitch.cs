/*
 * Switches between faction variants that already exist in the scene by activating only the current
 * faction's object.
 */
using UnityEngine;

using Game.Arena;


namespace Game.Arena
{
    public class CThemedAssetVisibilitySwitch : CThemedComponentMap<Transform>
    {
        //Inspector
        [SerializeField] private Transform m_container;

        //Implementation of CThemedAssetBase
        protected override void OnThemeChanged()
        {
            // Each mapped object is set active exactly when its faction matches the current one.
            // ForEach skips factions that have no object.
            ForEach((_transform, _faction)  =>
            {
                _transform.gameObject.SetActive(Faction == _faction);
            });
        }

        //Private
        private void FetchContainer()
        {
            if (m_container == null)
            {
                m_container = transform;
            }
        }

        //Mono
        protected override void OnValidate()
        {
            // These editor hooks default m_container to this object's transform.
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
