/*
 * Mini entry that shows the player's stored count, capped per type, and can animate a change to
 * it. OnEnable reads the count from player data when m_displayDataAmount is set.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Game;
public class CUIMiniPresentationEntry : CUIMiniEntryBase
{
    public bool m_displayDataAmount = true;

    public int DisplayAmount { get; private set; }

    protected override void OnEnable()
    {
        if (this.m_displayDataAmount)
        {
            int miniCount = CZaltetixPlayerDataManager.Instance.GetMiniCount(this.m_modifierType);
            this.SetAmount(miniCount);
        }
    }

    public override void SetAmount(int _amount)
    {
        // The amount is clamped to MINI_CAP_PER_TYPE and remembered in DisplayAmount, and an
        // amount of zero disables the button.
        _amount = Mathf.Min(_amount, Constants.MINI_CAP_PER_TYPE);
        this.DisplayAmount = _amount;
        base.SetAmount(_amount);
        this.Enable(_amount != 0);
    }

    public void AdjustAmountAnimated(int _offset, Action _callBack)
    {
        var ind = base.GetComponent<CSelectionIndicator>();
        ind.Indicate(true);
        var canvas = base.GetComponent<Canvas>();
        // The sorting override lifts the entry above other canvases during the punch. The tween's
        // completion undoes it, clears the indicator and then calls _callBack, while the amount
        // below changes at once.
        canvas.overrideSorting = true;
        canvas.sortingOrder = 999;

        Tweener t = ind.m_targetImage.transform.DOPunchScale(Vector3.one * 1.05f, 1f, 2);
        t.OnComplete(delegate ()
        {
            canvas.overrideSorting = false;
            ind.Indicate(false);
            _callBack();
        });
        this.SetAmount(this.DisplayAmount + _offset);
    }
}
