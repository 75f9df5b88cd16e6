/*
 * List entry for one mini modifier type. Start labels it with the enum name, with underscores
 * turned into spaces. SetAmount writes the count, and Enable toggles the inherited optional
 * button.
 */
using Game.Data;
using TMPro;
using UnityEngine;
public class CUIMiniEntryBase : UiListEntry
{
    public EMiniModifierType ModifierType
    {
        get
        {
            return this.m_modifierType;
        }
    }

    [SerializeField]
    protected EMiniModifierType m_modifierType;

    public TextMeshProUGUI m_typeTxt;

    public TextMeshProUGUI m_amountTxt;

    public void Enable(bool _value)
    {
        this.m_optionalButton.interactable = _value;
    }

    public virtual void SetAmount(int _amount)
    {
        this.m_amountTxt.text = _amount.ToString();
    }

    protected virtual void Start()
    {
        this.m_typeTxt.text = this.m_modifierType.ToString().Replace('_', ' ');
    }
}
