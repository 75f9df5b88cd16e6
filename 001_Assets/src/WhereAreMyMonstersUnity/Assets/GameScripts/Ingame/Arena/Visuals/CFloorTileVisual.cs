/*
 * Colours a floor tile by its grid state, and turns it white while the cursor hovers it. Display
 * always records the state but tweens the colour only when no cursor highlight is active. Removing
 * the highlight replays Display, which restores the state colour.
 */
using DG.Tweening;
using Game;
using Game.Arena;
using Game.Sound;
using UnityEngine;


public class CFloorTileVisual : LevelPlacable
{
    private EBehaviourGridTileState m_state;

    private bool m_highlightedByCursor;

    public void Display(EBehaviourGridTileState _state)
    {
        m_state = _state;
        if (!m_highlightedByCursor)
        {
            m_renderer.material.DOColor(CGlobalAssetsProvider.Instance.TileStateAppearance.GetValue(_state), 0.5f);
        }
    }

    public void HighlightByCursor(bool _highlight)
    {
        m_highlightedByCursor = _highlight;
        if (_highlight)
        {
            CSoundManager.PlaySfx("sfx_ing_gui_cursor_hover");
            // DOKill(true) completes any running colour tween first, so that tween cannot
            // overwrite the white afterwards.
            m_renderer.material.DOKill(true);
            m_renderer.material.color = Color.white;
        }
        else
        {
            this.Display(m_state);
        }
    }
}
