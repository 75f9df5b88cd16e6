/*
 * Drives one item counter widget: a count text held in a shared text assigner, an icon image, and
 * an animator with a highlight flag and a collect trigger. The last text set is cached, so callers
 * can read it back without querying the assigner.
 */
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CItemCounterElement : CGuiLogicComponent
    {
        //
        // Constants and static
        //
        
        private const int TXT_IDX_COUNT = 1;
        
        //
        // Fields
        //

        // Settings
        private TextAssignerFetcherDRALAVIA m_TextAssigner;
        private Image m_ImgIcon;
        private Animator m_Animator;

        // working fields
        private string m_Text;

        //
        // CGuiLogicComponent
        //
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
            // The text assigner and the animator sit on the root object itself, while the icon is
            // a named child.
            m_TextAssigner = RootElement.GetComponent<TextAssignerFetcherDRALAVIA>();
            m_ImgIcon = FindElement<Image>("img_item");
            m_Animator = RootElement.GetComponent<Animator>();
        }
        
        //
        // Implementation
        //
        public void SetHighlighted(bool _highlighted)
        {
            m_Animator.SetBool("Highlighted", _highlighted);
        }

        public void SetText(string _text)
        {
            m_TextAssigner.SetText(TXT_IDX_COUNT, _text);
            m_Text = _text;
        }

        public string GetText()
        {
            return m_Text;
        }

        public void SetIconSprite(Sprite _sprite)
        {
            m_ImgIcon.sprite = _sprite;
        }

        public void PlayCountingAnim()
        {
            m_Animator.SetTrigger("CollectSomething");
        }
    }
}
