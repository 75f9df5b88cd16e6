/*
 * HUD component for the world map action bar. It looks up the zoom-out, jump-to-current and submit
 * buttons and exposes write-only properties that show or hide each one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Worldmap
{
    public class CWorldMapActionSelectionComponent : CHUDComponent
    {
        /// <summary>
        /// The buttons are found here, so the visibility setters work only after init.
        /// </summary>
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
            m_BtnZoomOut = FindElement<Button>("BtnZoomOut", true);
            m_BtnJumpToCurrent = FindElement<Button>("BtnSelectCurrent", true);
            m_BtnSubmit = FindElement<Button>("BtnSubmit", true);
        }

        public bool ZoomOutButtonVisible
		{
			set { m_BtnZoomOut.gameObject.SetActive(value); }
		}

		public bool JumpToCurrentButtonVisible
		{
			set { m_BtnJumpToCurrent.gameObject.SetActive(value); }
		}

		public bool SubmitButtonVisible
		{
			set { m_BtnSubmit.gameObject.SetActive(value); }
		}

		private Button m_BtnZoomOut;
		private Button m_BtnJumpToCurrent;
		private Button m_BtnSubmit;

        /// <summary>
        /// Activate and deactivate add nothing to the base behaviour.
        /// </summary>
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
