/*
 * Shows one localized subtitle line for a set time, then hides it and runs an optional completion
 * callback. DisplaySubtitle loads the text, shows the element and arms a countdown. OnUpdate
 * subtracts frame time from that countdown, and once it reaches zero or below it hides the text
 * and fires the callback once. Calling DisplaySubtitle again before the time runs out replaces
 * both the text and the pending callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    //////////////////////////////////////////////////////////////////////////
    // CHudSubtitleParams
    public class CHudSubtitleParams
    {
        public int LocaId;
        /// <summary>
        /// Seconds the subtitle stays visible. With zero or less, OnUpdate never counts down, so
        /// the text stays shown and OnComplete is never called.
        /// </summary>
        public float fDuration = 3.0f; 

        public Action OnComplete;
    }

    //////////////////////////////////////////////////////////////////////////
    // CIngameSubtitleComponent
    public class CIngameSubtitleComponent : CGuiLogicComponent
    {
        //
        // Members
        //
        
        private TextAssignerDRALAVIA m_TxtSubtitle;
        private float m_SubtitleTimeLeft;
        private Action m_CallbackComplete;
        
        //
        // CGuiLogicComponent
        //
        
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();
            
            m_TxtSubtitle = FindElement<TextAssignerDRALAVIA>("txt_Subtitle");
            m_TxtSubtitle.gameObject.SetActive(false);
        }
        
        //
        // Implementation
        //
        
        public void DisplaySubtitle(CHudSubtitleParams _params)
        {
            m_TxtSubtitle.Text = CDralaviaLocaManager.GetInstance().Get(_params.LocaId);
            m_TxtSubtitle.gameObject.SetActive(true);

            m_SubtitleTimeLeft = _params.fDuration;
            m_CallbackComplete = _params.OnComplete;
        }
        
        //
        // CGuiLogicComponent
        //

        public override void OnUpdate()
        {
            base.OnUpdate();
            
            if (m_SubtitleTimeLeft > 0)
            {
                m_SubtitleTimeLeft -= Time.deltaTime;
                if (m_SubtitleTimeLeft <= 0)
                {
                    m_TxtSubtitle.gameObject.SetActive(false);

                    // Trigger OnComplete
                    if (m_CallbackComplete != null)
                    {
                        // The field is cleared before the call, so a callback that starts a new
                        // subtitle keeps its own new callback instead of having it wiped
                        // afterwards.
                        Action tmp = m_CallbackComplete;
                        m_CallbackComplete = null;
                        
                        tmp();
                    }
                }
            }
        }
    }
}
