using System;
using UnityEngine;
using Game.Data;
using Game;
using Game.Sound;
using UnityEngine.UI;

/// <summary>
/// mini shot renderer
/// </summary>
public class CEntityShotMiniUnpack : CEntityShot
{
    #region properties
    public int SlotIdx { get; private set; }
    public EMiniModifierType MiniType { get; private set; }
    #endregion properties

    #region members
    /// <summary>
    /// the node that gets the mini
    /// </summary>
    public Transform m_miniContainer;
    public Animator m_animator;
    #endregion members

    
    #region methods
    /// <summary>
    /// select the @_miniModifierType to be displayed and set it's visible state to true.
    /// </summary>
    /// <param name="_miniModifierType">new mini type</param>
    /// <param name="_idx">slot index</param>
    public void SetMini(EMiniModifierType _miniModifierType, int _idx)
    {
        // The shot is hidden at once and shown after a stagger: slot 0 after 0.1 s, slot 2 after
        // 1.1 s.
        gameObject.SetActive(false);

        CTimerManager.Instance.AddTimer(string.Empty, _idx * 0.5f + 0.1f, (t) =>
        {
            // The shot may be destroyed before the timer fires; Unity's bool check catches that.
            if(this)
            {
                gameObject.SetActive(true);
            }
        });

        SlotIdx = _idx;
        MiniType = _miniModifierType;

        // Clears any earlier mini, so repeated calls show only one.
        m_miniContainer.DestroyAllChildren();

        var faction = (CZaltetixPlayerDataManager.Instance.PlayerFaction);
        var prefab = CGlobalAssetsProvider.Instance.FactionToAssetDBs.GetValue(faction).m_minis.GetValue(_miniModifierType);
        var miniComponent = prefab.InstantiatePrefab(m_miniContainer, Vector3.zero, Space.Self);
        miniComponent.transform.localRotation = Quaternion.identity;
        SetLayerRecursively(miniComponent, gameObject.layer);
    }

    public void Unpack(Action _onComplete)
    {
        m_animator.SetTriggerWithCallback("Unpack", "PushOut", _onComplete);
        CSoundManager.PlaySfx("sfx_ing_gui_roundmatch_win_booster_1_unwrap");
    }
    #endregion methods
}
