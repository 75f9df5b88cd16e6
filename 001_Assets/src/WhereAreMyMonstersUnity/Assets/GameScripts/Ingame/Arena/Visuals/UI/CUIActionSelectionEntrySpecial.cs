/*
 * Extends the action entry for a special ability with cooldown visuals: a radial fill, a rounds
 * counter, an icon chosen by the special's type, and an effect when the cooldown completes.
 * UpdateState computes the fill from rounds left over max cooldown. On the first update after
 * binding, or whenever the unit's hash changes, a drop below the last cooldown is tweened from the
 * old fill to the new one. Reaching zero triggers the Loaded animation, or a punch scale if there
 * is no animator. The data provider must be a CBehaviourModeSpecial.
 */
using Assets.GameScripts.Helpers.ExtensionMethods;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Game.Arena;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class CUIActionSelectionEntrySpecial : CUIActionSelectionEntry
{
    [SerializeField]
    private TextMeshProUGUI m_coolDownIndicator;

    [SerializeField]
    private GameObject m_activateBtn;

    [SerializeField]
    private Image m_coolDownIndicatorImg;

    [SerializeField]
    private CAssetDefinition m_specialIconMapping;

    [SerializeField]
    private Image m_iconImg;

    [Tooltip("If special fully loaded, the animation trigger 'Loaded' is set")]
    [SerializeField]
    private Animator m_loadedAnimator;

    private int m_lastUnitHash;

    protected override void SetActivatable(bool _activatable)
    {
        base.SetActivatable(_activatable);
        // The activate button appears only for activatable modes whose action is triggered from
        // the GUI.
        this.m_activateBtn.SetActive(_activatable && this.m_dataProvider.ActionTriggeredByGui);
        bool canUseAction = this.m_dataProvider.HasActionBudget() && this.m_dataProvider.CanActionBeUsedItself(false);
        this.m_coolDownIndicatorImg.enabled = canUseAction;
        Color color = this.m_iconImg.color;
        // The icon is fully opaque only when the mode has action budget and the action itself is
        // usable; otherwise alpha drops to 0.1.
        color.a = (canUseAction ? 1f : 0.1f);
        this.m_iconImg.color = color;
    }

    private void OnFilledUpCompletetly()
    {
        // Unity's overloaded equality makes a tween callback that arrives after this object is
        // destroyed return here.
        if (this == null)
        {
            return;
        }
        this.m_iconImg.sprite = this.GetSpecialIcon(true);
        // The loaded effect plays only while the cooldown image is enabled, which SetActivatable
        // ties to the action being usable.
        if (!this.m_coolDownIndicatorImg.enabled)
        {
            return;
        }
        if (m_loadedAnimator)
        {
            m_loadedAnimator.SetTrigger("Loaded");
        }
        else
        {
            (base.transform as RectTransform).DOPunchScale(Vector3.one, 0.7f, 5, 1f);
        }
    }

    private Sprite GetSpecialIcon(bool _asActive)
    {
        CBehaviourModeSpecial specialMode = this.m_dataProvider as CBehaviourModeSpecial;
        Color color = this.m_iconImg.color;
        // Besides returning the sprite, this sets the icon alpha: 0.1 when the cooldown image is
        // disabled, otherwise 1 for active and 0.4 for inactive. The sprite is always index 0 of
        // the type's sub-asset.
        color.a = (this.m_coolDownIndicatorImg.enabled ? (_asActive ? 1f : 0.4f) : 0.1f);
        this.m_iconImg.color = color;
        return this.m_specialIconMapping.GetSubAsset(specialMode.GetCurrentSpecialType().ToCachedString()).GetSprite(0);
    }

    protected override void UpdateState(bool _initial)
    {
        base.UpdateState(_initial);
        if (_initial)
        {
            // Resetting the hash on an initial bind makes the comparison below treat the unit as
            // new, so a pending cooldown drop can animate.
            this.m_lastUnitHash = 0;
        }
        if (this.m_dataProvider == null)
        {
            return;
        }
        CBehaviourModeSpecial specialMode = this.m_dataProvider as CBehaviourModeSpecial;
        int roundsUntilUsable = this.m_dataProvider.CanBeUsedInXRounds();
        this.m_iconImg.sprite = this.m_specialIconMapping.GetSubAsset(specialMode.GetCurrentSpecialType().ToCachedString()).GetSprite(roundsUntilUsable <= 0 ? 0 : 1);
        int lastCooldown = specialMode.GetLastCooldown();
        int maxCooldown = specialMode.GetMaxCooldown();
        // Example: with max 3 and 1 round left the fill is 1 - 1/3 ≈ 0.67, and 0 rounds gives a
        // full 1.
        float targetFillAmount = 1f - (float)roundsUntilUsable / (float)maxCooldown;
        int hashCode = specialMode.Unit.GetHashCode();
        // Example: last cooldown 3, now 2, max 3 tweens the fill from 0 to about 0.33 over 1.5 s.
        // In the else branch the fill is set without a tween.
        if (this.m_lastUnitHash != hashCode && roundsUntilUsable < lastCooldown)
        {
            this.m_iconImg.sprite = this.GetSpecialIcon(false);
            float fillAmount = 1f - (float)lastCooldown / (float)maxCooldown;
            this.m_coolDownIndicatorImg.fillAmount = fillAmount;
            TweenerCore<float, float, FloatOptions> tweenerCore = this.m_coolDownIndicatorImg.DOFillAmount(targetFillAmount, 1.5f).SetEase(Ease.Linear);
            if (roundsUntilUsable == 0)
            {
                // The completion effect is attached only when the tween ends at zero rounds, that
                // is, at full fill.
                tweenerCore.onComplete = new TweenCallback(this.OnFilledUpCompletetly);
            }
        }
        else
        {
            this.m_coolDownIndicatorImg.fillAmount = targetFillAmount;
            this.m_iconImg.sprite = this.GetSpecialIcon(roundsUntilUsable <= 0);
        }
        this.m_lastUnitHash = hashCode;
        if (this.m_coolDownIndicator)
        {
            this.m_coolDownIndicator.gameObject.SetActive(roundsUntilUsable > 0);
            // Shows a value such as "2/3" and hides once no rounds remain.
            this.m_coolDownIndicator.text = roundsUntilUsable + "/" + maxCooldown;
        }
    }
}
