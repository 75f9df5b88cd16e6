/*
 * Base for components that restyle themselves per faction. Setting Faction stores the value and
 * immediately calls OnThemeChanged, even when the value has not changed, and Refresh reapplies the
 * current faction. On Start, the faction is taken from CArenaBuilder's FactionTheme when a builder
 * exists. The empty OnValidate and Reset exist so subclasses can extend them and call base.
 */
using UnityEngine;

using Game.Arena;


namespace Game.Arena
{
    public abstract class CThemedAssetBase : MonoBehaviour
    {
        //Inspector
        [SerializeField, HideInInspector] private CTypes.EFaction m_activeFaction;

        //Properties
        public CTypes.EFaction Faction
        {
            get { return m_activeFaction; }
            set
            {
                m_activeFaction = value;
                OnThemeChanged();
            }
        }

        //Methods
        public void Refresh()
        {
            OnThemeChanged();
        }

        //Abstract
        protected abstract void OnThemeChanged();

        //Mono
        protected virtual void Start()
        {
            if (CArenaBuilder.Instance != null)
            {
                Faction = CArenaBuilder.Instance.FactionTheme;
            }
        }
        protected virtual void OnValidate()
        {

        }
        protected virtual void Reset()
        {

        }
    }
}
