/*
 * Mini entry that shows, on each enable, the session's count for its modifier type.
 */
using Game.Arena;
using UnityEngine;
public class CUIMiniSelectionEntry : CUIMiniEntryBase
{
    public CSelectionIndicator m_selectionIndicator;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        int miniCount = CSessionDataProviderMinis.GetMiniCount(this.m_modifierType, false);
        this.SetAmount(miniCount);
    }
}
