/*
 * Single entry point that routes camera requests to the free-movement input, auto-focus, follow,
 * orbit and multi-target components. The activation calls do not switch off other modes; DoReset
 * is the call that disables all of them together.
 */
using System;
using UnityEngine;
using Game;

public class CCameraInterface : MonoBehaviour
{
    public Game.Arena.CInputCamMovement m_camInput;
    public CCamAutoFocus m_camAutoFocus;
    public CCamMovableFocus m_camMovableFocus;
    public CCamEntityOrbiter m_camEntityOrbiter;
    public CCamMultiFocus m_camMultiFocus;

    private void Awake()
    {
    }

    #region Cam Movement

    public void ActivateFreeCamMovement(bool _enable)
    {
        m_camInput.Activate(_enable);
    }

    public void FocusPosition(Vector3 _position, Action _onComplete, float _speedFactor = 1)
    {
        m_camAutoFocus.enabled = true;
        // Auto-focus stays enabled only for the move: the completion callback disables it before
        // calling the caller's callback, which may be null.
        m_camAutoFocus.FocusPosition(_position, () =>
        {
            m_camAutoFocus.enabled = false;
            _onComplete.InvokeIfNotNull();
        }, _speedFactor);
    }

    public void FocusPositionInstant(Vector3 _position)
    {
        // Unlike FocusPosition, this does not change whether auto-focus is enabled.
        m_camAutoFocus.FocusPositionInstant(_position);
    }

    /// <summary>
    /// Turns every camera mode off and activates none, so the caller must start whichever mode it
    /// needs next.
    /// </summary>
    internal void DoReset()
    {
        ActivateFreeCamMovement(false);
        m_camAutoFocus.enabled = false;
        m_camMovableFocus.DeActivate();
        m_camEntityOrbiter.DeActivate();
        m_camMultiFocus.DeActivate();
    }

    public void FocusMovingTarget(Transform _transform)
    {
        m_camMovableFocus.Activate(_transform);
    }

    public void OrbitTarget(Transform _target)
    {
        m_camEntityOrbiter.Activate(_target);
    }

    public void FocusTargets(Transform[] _targets)
    {
        m_camMultiFocus.Activate(_targets);
    }

    #endregion Cam Movement
}
