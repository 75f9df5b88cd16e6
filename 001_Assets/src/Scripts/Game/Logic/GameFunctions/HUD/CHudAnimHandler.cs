/*
 * Base component that moves an animation factor between 0 and 1 over time and passes a
 * curve-shaped value to subclasses through OnApplyValue. AnimIn and AnimOut set the target to 1 or
 * 0, and either snap there at once or let Update step toward it each frame. Start snaps to the
 * configured initial state. When the target is reached, an optional receiver gets an OnHudAnimEnd
 * message, and AnimValue chooses the in or out curve by the current direction. ExecuteInEditMode
 * makes it run in the editor too.
 */
using System;
using Dralavia.Xml;
using UnityEngine;

namespace Game.Hud
{
    [ExecuteInEditMode]
    public abstract class CHudAnimHandler : MonoBehaviour
    {
        [SerializeField]
        private string m_EventName = "Default";

        /// <summary>
        /// Seconds for a full 0 to 1 fade in. The inspector range keeps this divisor above zero.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 10f)]
        private float m_InTime = 0.5f;

        [SerializeField]
        [Range(0.1f, 10f)]
        private float m_OutTime = 0.5f;

        /// <summary>
        /// Divides the duration: 2 halves it, and 0 stalls the animation. It is not serialized, so
        /// it starts at 1 after load.
        /// </summary>
        [NonSerialized]
        public float AnimSpeedFactor = 1f;

        [SerializeField]
        private bool m_bIsInitialIn = true;

        [SerializeField]
        private AnimationCurve m_AnimCurveIn = new AnimationCurve();

        [SerializeField]
        private AnimationCurve m_AnimCurveOut = new AnimationCurve();

        /// <summary>
        /// Both start at 1, so the component counts as fully in and idle until Start or an Anim
        /// call changes the target.
        /// </summary>
        private float m_fCurFactor = 1f;
        private float m_fDstFactor = 1f;

        private GameObject m_MessageReciever;
        private bool m_bUseUnscaledTime;

        /// <summary>Handles the on value apply event.</summary>
        /// <param name="_fValue">Current number value</param>
        protected abstract void OnApplyValue(float _fValue);

        public string EventName
        {
            get { return (m_EventName); }
        }

        /// <summary>
        /// SendMessage with its default options reports an error when no script on the receiver has
        /// OnHudAnimEnd.
        /// </summary>
        public void SetMessageReciever (GameObject _object)
        {
            m_MessageReciever = _object;
        }

        public bool UseUnscaledTime
        {
            get { return m_bUseUnscaledTime; }
            set { m_bUseUnscaledTime = value; }
        }

        private void Start()
        {
            if (m_bIsInitialIn == true)
            {
                AnimIn(true);
            }

            else
            {
                AnimOut(true);
            }
        }

        /// <summary>Updates the animation. Is run by the engine.</summary>
        protected virtual void Update()
        {
            // The step per frame is delta time × AnimSpeedFactor / duration. With 0.5 s, speed 1
            // and 0.02 s frames, the factor gains 0.04 per frame and reaches 1 after 25 frames.
            if (m_fCurFactor != m_fDstFactor)
            {
                if (m_fCurFactor < m_fDstFactor)
                {
                    if (UseUnscaledTime == true)
                    {
                        m_fCurFactor += Time.unscaledDeltaTime * AnimSpeedFactor / m_InTime;
                    }
                  
                    else
                    {
                        m_fCurFactor += Time.deltaTime * AnimSpeedFactor / m_InTime;
                    }

                    // An overshoot snaps to the destination through ApplyValue, which makes the
                    // current factor equal the target. Update then goes idle, and the end message
                    // is sent once.
                    if (m_fCurFactor >= m_fDstFactor)
                    {
                        ApplyValue(m_fDstFactor);

                        if (m_MessageReciever != null)
                        {
                            m_MessageReciever.SendMessage("OnHudAnimEnd", this);
                        }
                    }
                    else
                    {
                        ApplyValue(m_fCurFactor);
                    }
                }
                else
                {
                    if (UseUnscaledTime == true)
                    {
                        m_fCurFactor -= Time.unscaledDeltaTime * AnimSpeedFactor / m_OutTime;
                    }
                    else
                    {
                        m_fCurFactor -= Time.deltaTime * AnimSpeedFactor / m_OutTime;
                    }

                    if (m_fCurFactor <= m_fDstFactor)
                    {
                        ApplyValue(m_fDstFactor);

                        if (m_MessageReciever != null)
                        {
                            m_MessageReciever.SendMessage("OnHudAnimEnd", this);
                        }

                    }
                    else
                    {
                        ApplyValue(m_fCurFactor);
                    }
                }
            }
        }

        /// <summary>Avoids value clipping and calls the OnApplyValue function.</summary>
        /// <param name="_fScaleValue">Scale value from 0 to 1.</param>
        private void ApplyValue(float _fScaleValue)
        {
            // Clamps the stored factor as well as the applied value.
            m_fCurFactor = Mathf.Clamp(_fScaleValue, 0f, 1f);
            OnApplyValue(AnimValue);
        }

        /// <summary>
        /// Without _bImmediately only the target changes, and Update does the rest. If the factor
        /// already equals 1, nothing moves and no end message is sent.
        /// </summary>
        public void AnimIn(bool _bImmediately = false)
        {
            m_fDstFactor = 1f;

            if (_bImmediately == true)
            {
                ApplyValue(m_fDstFactor);
                if (m_MessageReciever != null)
                {
                    m_MessageReciever.SendMessage("OnHudAnimEnd", this);
                }
            }
        }

        public void AnimOut(bool _bImmediately = false)
        {
            m_fDstFactor = 0f;

            if (_bImmediately == true)
            {
                ApplyValue(m_fDstFactor);
                if (m_MessageReciever != null)
                {
                    m_MessageReciever.SendMessage("OnHudAnimEnd", this);
                }
            }
        }

        /// <summary>Returns TRUE if the object is animating.</summary>
        public bool IsAnimating
        {
            get { return (m_fCurFactor != m_fDstFactor); }
        }

        /// <summary>Returns TRUE of the next animation is "IN".</summary>
        public bool IsIn
        {
            // Follows the target rather than the current factor, so reversing mid-fade switches
            // curves at once.
            get { return (m_fDstFactor >= 1f); }
        }

        public float AnimFactor
        {
            get { return m_fCurFactor; }
        }

        /// <summary>Returns the current animation value from 0 to 1. Values are evaluated using the attached animation curve.</summary>
        public float AnimValue
        {
            get
            {   
                float fValue = Mathf.Clamp(m_fCurFactor, 0f, 1f);
                
                if (IsIn == true)
                {
                    if (m_AnimCurveIn.length > 0)
                    {
                        fValue = m_AnimCurveIn.Evaluate(fValue);
                    }
                }
                
                else
                {
                    if (m_AnimCurveOut.length > 0)
                    {
                        // The out curve runs on 1 minus the factor, so it goes from 0 to 1 as the
                        // fade proceeds; a factor of 0.25 evaluates it at 0.75. Without an out
                        // curve, the in curve is used on the raw factor. With no curves at all,
                        // the value stays linear.
                        fValue = m_AnimCurveOut.Evaluate(1f - fValue);
                    }
                    else if (m_AnimCurveIn.length > 0)
                    {
                        fValue = m_AnimCurveIn.Evaluate(fValue);
                    }
                }

                return (fValue);
            }
        }
    }
}
