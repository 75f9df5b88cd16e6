/*
 * Single-button GUI component that fires a callback at most once per Show. OnInitGuiElements finds
 * the button and hooks its click, and Show stores the callback and activates the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Worldmap {
    public class CWorldMapOutroSwordComponent : CGuiLogicComponent {
        private Button m_SwordButton;
        private System.Action m_ClickedCallback;

        protected override void OnInitGuiElements() {
            base.OnInitGuiElements();

            m_SwordButton = FindElement<Button>( "SwordButton" );
            m_SwordButton.onClick.AddListener( OnSwordButtonClicked ); 

        }

        public void Show( System.Action _callback ) {
            m_ClickedCallback = _callback;
            Active = true;
        }

        protected override void OnActivate() {
            base.OnActivate();
        }

        protected override void OnDeactivate() {
            base.OnDeactivate();
        }

        private void OnSwordButtonClicked() {
            if( m_ClickedCallback != null ) {
                // The field is cleared before the call, so further clicks do nothing until Show
                // supplies a new callback. A callback that calls Show again keeps its new
                // callback.
                System.Action callback = m_ClickedCallback;
                m_ClickedCallback = null;
                callback();
            }
        }
    }
}
