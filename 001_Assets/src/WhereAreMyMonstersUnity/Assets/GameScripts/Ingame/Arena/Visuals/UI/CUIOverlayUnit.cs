/*
 * Screen-space overlay that follows one unit and shows its HP fill, armor value and active
 * modification icons. BindToUnit fills the labels, subscribes to the unit's health and
 * modification events and runs both handlers once; OnDestroy unsubscribes. Every frame, and on
 * each input-lock change, the overlay moves to the unit's screen position. It hides while the
 * action-queue lock is set and asks the HUD to remove it once the unit is dead.
 */
using Game;
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;
public class CUIOverlayUnit : CEventBusComponent
{
    private ConcreteEntityUnit m_unit;

    public TextAssignerDRALAVIA m_nameLbl;

    public GameObject m_armorGrp;

    public TextAssignerDRALAVIA m_armorLbl;

    public Image m_hpIndicator;

    public CMappingModificationToComponent m_modifications;

    public void BindToUnit(ConcreteEntityUnit _unit)
    {
        this.m_unit = _unit;
        this.m_nameLbl.gameObject.SetActive(false);
        if (this.m_nameLbl.gameObject.activeSelf)
        {
            this.m_nameLbl.Text = this.m_unit.GetDisplayedId();
            this.m_nameLbl.m_uiText.color = (_unit.IsPlayerUnit ? Color.white : Color.red);
        }
        // The armor group shows only when the configured armor is positive.
        this.m_armorGrp.SetActive(this.m_unit.CreatureConfig.m_armor > 0);
        if (this.m_armorGrp.activeSelf)
        {
            this.m_armorLbl.Text = this.m_unit.CreatureConfig.m_armor.ToString();
        }
        this.m_unit.OnHealthChanged += new System.Action<int>(this.UpdateHealth);
        this.m_unit.OnModificationsChanged += new System.Action(this.OnModificationsChanged);
        this.UpdateHealth(0);
        this.OnModificationsChanged();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (this.m_unit)
        {
            this.m_unit.OnHealthChanged -= new System.Action<int>(this.UpdateHealth);
            this.m_unit.OnModificationsChanged -= new System.Action(this.OnModificationsChanged);
        }
    }

    private void OnModificationsChanged()
    {
        foreach (EModificationFlags key in this.m_modifications.m_keyList)
        {
            // Each mapped flag's image is switched to match whether the unit currently has that
            // flag.
            this.m_modifications.Activate(key, this.m_unit.HasModificationFlag(key), false);
        }
    }

    private void UpdateHealth(int _healthDiff = 0)
    {
        if (this.m_unit.IsDead)
        {
            CIngameHUD.CurrentInstance.RemoveUnitOverlay(this.m_unit);
            return;
        }
        // The fill is displayed HP over displayed max HP; for example, 30 of 40 gives 0.75.
        float fillAmount = (float)this.m_unit.DisplayedHp / (float)this.m_unit.DisplayedMaxHp;
        this.m_hpIndicator.fillAmount = fillAmount;
    }

    private void Update()
    {
        this.UpdatePosition();
    }

    public override INGAME_EVENT GetEventsOfInterest()
    {
        return INGAME_EVENT.INPUT_LOCK_CHANGED;
    }

    public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
    {
        if (!this.m_unit)
        {
            return;
        }
        this.UpdatePosition();
        // Visibility follows the ACTION_QUEUE_ACTIVE lock on every input-lock change.
        base.gameObject.SetActive(!CArenaInputManager.Instance.IsLockSet(EArenaInputLockReason.ACTION_QUEUE_ACTIVE));
    }

    private void UpdatePosition()
    {
        if (!this.m_unit)
        {
            return;
        }
        base.transform.position = CMainCam.Instance.WorldToScreenPoint(this.m_unit.transform.position);
    }
}
