/*
 * One entry of the turn-order bar, built from a TurnDescriptor. Initialize picks a handler by turn
 * type. Creature turns look up the unit, take the faction's turn-entry asset and portrait, and
 * subscribe to health changes. Minis use m_minisPhaseSprite, and traps use the arena faction's
 * turn-entry asset. MarkHighlighted swaps to the highlighted sprite and tweens the layout width;
 * damage flashes and shakes the entry, which hides itself after its unit dies.
 */
using System;
using Assets.GameScripts.Helpers.ExtensionMethods;
using DG.Tweening;
using Game;
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;
using ETurnType = Game.CTypes.ETurnType;
public class CUITurnEntry : UiListEntry, ISimpleSessionAccess
{
    public float m_selectedWidth = 200f;

    public float m_unselectedWidth = 100f;

    public LayoutElement m_layoutElement;

    public Image m_image;

    public RectTransform m_content;

    public Sprite[] m_minisPhaseSprite;

    public Image m_portrait;

    private ConcreteEntityUnit m_unit;

    private TurnDescriptor m_turnDesc;

    private CAssetDefinition m_turnEntryAsset;

    /// <summary>
    /// OnValidate runs in the editor and previews the selected width; Awake resets the width to the
    /// unselected value at runtime.
    /// </summary>
    private void OnValidate()
    {
        this.m_layoutElement.preferredWidth = this.m_selectedWidth;
    }

    public void Initialize(TurnDescriptor _turnDescriptor)
    {
        this.m_turnDesc = _turnDescriptor;
        this.m_portrait.gameObject.SetActive(false);
        switch (_turnDescriptor.m_turnType)
        {
            case ETurnType.CREATURE_OWN:
            case ETurnType.CREATURE_ENEMY:
                {
                    this.HandleUnit(_turnDescriptor.m_entityId);
                    return;
                }
            case ETurnType.MINIS:
                {
                    this.HandleMinis();
                    return;
                }
            case ETurnType.TRAPS:
                {
                    this.HandleTraps();
                    return;
                }
            // Any other turn type is reported through ThrowException.
            default:
                {
                    "unknown turn type".ThrowException();
                    return;
                }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this.m_layoutElement.preferredWidth = this.m_unselectedWidth;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // HandleUnit subscribes once per Initialize. Re-enabling without a new Initialize
        // therefore leaves the entry unsubscribed.
        if (this.m_unit)
        {
            this.m_unit.OnHealthChanged -= new Action<int>(this.OnHealthChanged);
        }
    }

    private void HandleMinis()
    {
        this.m_image.sprite = this.GetTargetSprite(false);
    }

    private void HandleTraps()
    {
        CFactionAssetDatabase factionAssets = CGlobalAssetsProvider.Instance.FactionToAssetDBs.GetValue(CArenaBuilder.Instance.FactionTheme);
        this.m_turnEntryAsset = factionAssets.m_UITurnEntry;
        this.m_image.sprite = this.GetTargetSprite(false);
    }

    private void HandleUnit(string _entityId)
    {
        // The unit lines below dereference this cast, so a creature turn's entity id must resolve
        // to a ConcreteEntityUnit.
        this.m_unit = (CSimpleSessionAccessProvider.EntityController(this).GetEntity(_entityId) as ConcreteEntityUnit);
        CFactionAssetDatabase factionAssets = CGlobalAssetsProvider.Instance.FactionToAssetDBs.GetValue(this.m_unit.Faction);
        this.m_turnEntryAsset = factionAssets.m_UITurnEntry;
        this.m_image.sprite = this.m_turnEntryAsset.GetSprite();
        this.m_portrait.gameObject.SetActive(true);
        this.m_portrait.sprite = factionAssets.m_units.GetValue(this.m_unit.UnitType).GetSprite();
        this.m_unit.OnHealthChanged += new Action<int>(this.OnHealthChanged);
        this.UpdateContent();
    }

    private void OnHealthChanged(int _diff)
    {
        // Only damage, a negative diff, animates: a red yo-yo flash, then a shake. After the
        // shake, a dead unit's entry shrinks to 0.1 scale and is deactivated.
        if (_diff < 0)
        {
            this.m_image.DOColor(Color.red, 0.2f).SetLoops(2, LoopType.Yoyo);
            DOTweenModuleUI.DOShakeAnchorPos(this.m_content, 0.4f, 100f, 10, 90f, false, true).OnComplete(delegate
            {
                if (this.m_unit.IsDead)
                {
                    this.m_content.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f).OnComplete(delegate
                    {
                        base.gameObject.SetActive(false);
                    });
                }
            });
        }
        this.UpdateContent();
    }

    private void UpdateContent()
    {
    }

    public bool Equals(TurnDescriptor _turnDescriptor)
    {
        return _turnDescriptor.Equals(this.m_turnDesc);
    }

    /// <summary>
    /// Sprite indices: creatures use 0 or 1 and traps 2 or 3 of the turn-entry asset (normal or
    /// highlighted). Minis use element 0 or 1 of m_minisPhaseSprite via GetValueOrNull.
    /// </summary>
    private Sprite GetTargetSprite(bool _highlighted)
    {
        if (this.m_turnDesc.m_turnType == ETurnType.TRAPS)
        {
            return this.m_turnEntryAsset.GetSprite(_highlighted ? 3 : 2);
        }
        if (this.m_turnDesc.m_turnType == ETurnType.MINIS)
        {
            return this.m_minisPhaseSprite.GetValueOrNull(_highlighted ? 1 : 0);
        }
        return this.m_turnEntryAsset.GetSprite(_highlighted ? 1 : 0);
    }

    public void MarkHighlighted(bool _highlighted)
    {
        this.m_image.sprite = this.GetTargetSprite(_highlighted);
        float targetWidth = _highlighted ? this.m_selectedWidth : this.m_unselectedWidth;
        // Tweens preferredWidth from its current value over 0.5 s; with the defaults that is 100
        // to 200 when highlighted.
        DOTween.To(() => this.m_layoutElement.preferredWidth, delegate (float _val)
        {
            this.m_layoutElement.preferredWidth = _val;
        }, targetWidth, 0.5f);
    }
}
