/*
 * Moves a camera target from its current position toward a goal over time and keeps its height on
 * the bounds' center. The speed factor scales progress, so factor 2 takes about 0.5 s. At the end
 * it invokes the completion callback once and snaps the target to the goal.
 */
using System;
using DG.Tweening;
using Game;
using UnityEngine;

public class CCamAutoFocus : MonoBehaviour
{
    public Transform m_camTarget;
    public Collider m_bounds;
    private float m_speedFactor = 1f;

    Vector3 m_startPos;
    Vector3 m_targetPos;
    Action m_completeCallBack;

    void Start()
    {
    }

    private float m_lerpStep;

    void Update()
    {
        m_lerpStep += Time.deltaTime * m_speedFactor;

        if (m_lerpStep >= 1f)
        {
            m_completeCallBack.InvokeIfNotNull();
            // Checked again because the callback may start a new focus, which resets the step to
            // 0; the new callback and target are then kept.
            if (m_lerpStep >= 1f)
            {
                m_completeCallBack = null;
                m_camTarget.position = m_targetPos;
            }
            return;
        }

        var targetPos = Vector3.Lerp(m_startPos, m_targetPos, m_lerpStep);

        targetPos.y = m_bounds.bounds.center.y;
        m_camTarget.position = targetPos;
    }

    /// <summary>
    /// A step of 1 makes Update treat the focus as finished right away.
    /// </summary>
    internal void FocusPositionInstant(Vector3 _position)
    {
        m_camTarget.position = _position;
        m_targetPos = _position;
        m_lerpStep = 1f;
    }

    internal void FocusPosition(Vector3 _position, Action _onComplete, float _speedFactor = 1f)
    {
        m_speedFactor = _speedFactor;
        m_lerpStep = 0f;
        m_startPos = m_camTarget.position;
        m_targetPos = _position;
        m_completeCallBack = _onComplete;
    }
}
