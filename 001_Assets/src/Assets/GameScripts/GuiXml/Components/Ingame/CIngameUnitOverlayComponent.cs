/*
 * Keeps one on-screen overlay per unit, each made by cloning a hidden template element under the
 * root. Add clones the template, stores the clone under the unit and binds it. Remove destroys the
 * clone and drops the entry.
 */
using System.Collections.Generic;
using Game.Arena;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class CIngameUnitOverlayComponent : CGuiLogicComponent, ISimpleSessionAccess
    {
        //
        // Fields
        //

        private CUIOverlayUnit m_overlayTemplate;
        private Dictionary<ConcreteEntityUnit, CUIOverlayUnit> m_overlays = new Dictionary<ConcreteEntityUnit, CUIOverlayUnit>(10);
        
        //
        // DRALAVIA
        //
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            m_overlayTemplate = FindElement<CUIOverlayUnit>("UiOverlayCreature");
            // The template itself stays hidden, and only the clones made in Add are shown.
            m_overlayTemplate.gameObject.SetActive(false);
        }
        
        //
        // Implementation
        //
        public void Add(ConcreteEntityUnit _unit)
        {
            var overlay = m_overlayTemplate.Instantiate(RootElement);
            // Dictionary.Add throws for a unit that already has an overlay, and by then the clone
            // has already been created.
            m_overlays.Add(_unit, overlay);
            overlay.BindToUnit(_unit);
            overlay.gameObject.SetActive(true);
        }

        public void Remove(ConcreteEntityUnit _unit)
        {
            // Units without an overlay are ignored.
            var result = m_overlays.GetValueOrNull(_unit);
            if (result != null)
            {
                m_overlays.Remove(_unit);
                GameObjectExtensions.Destroy(result.gameObject);
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }
    }
}
