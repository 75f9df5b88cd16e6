/*
 * Shows one localized info text. SetupInfo writes a text id into slot 1 of the grp_Info text
 * fetcher and does nothing if that element was not found.
 */
namespace Game.HudPause
{
    public class CPauseBaseInfoComponent : CPauseBaseComponent
    {
        private UnityEngine.UI.TextAssignerFetcherDRALAVIA m_InfoText = null;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            m_InfoText = FindElement<UnityEngine.UI.TextAssignerFetcherDRALAVIA>("grp_Info", true);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        

        public void SetupInfo(int _infoTextId)
        {
            if (m_InfoText == null) { return; }

            m_InfoText.SetLocaId(1, _infoTextId);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
