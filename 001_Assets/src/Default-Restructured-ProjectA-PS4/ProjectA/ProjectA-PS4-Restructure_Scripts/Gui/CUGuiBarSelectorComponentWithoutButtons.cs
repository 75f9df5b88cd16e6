/*
 * Uses the same integer value model as the button bar selector but has no buttons, so the value
 * changes only through SetValue, SetNormalizedValue or SetMaxValue. Each change clamps to [0,
 * m_MaxValue], moves img_ruler inside img_border (or inside the root when img_border is missing)
 * and invokes m_OnScrollDelegate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
public class CUGuiBarSelectorComponentWithoutButtons : CGuiLogicComponent {

    public delegate void OnScrollValueChanged();

    private RectTransform m_BarRect;
    private RectTransform m_BarItem;
    private int m_Value;
    private int m_MaxValue = 1;

    public OnScrollValueChanged m_OnScrollDelegate;

    protected override void OnInitGuiElements()
    {
        base.OnInitGuiElements();

        m_BarRect = FindTransform("img_border", false);
        // Falls back to the root so the ruler still has a width to travel in.
        if(m_BarRect == null)
        {
            m_BarRect = RootElement;
        }
        m_BarItem = FindTransform("img_ruler");
    }

    public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
    {
        base.OnUGuiButtonReleased(_Button, _EventIdentifier);
    }

    public void SetMaxValue(int _newMax)
    {
        if(_newMax <= 0)
        {
            return;
        }

        m_MaxValue = _newMax;
        int newVal = Mathf.Clamp(m_Value, 0, m_MaxValue);
        // Forced so the bar is repositioned for the new scale even when the clamped value is
        // unchanged.
        SetValue(newVal, true);
    }

    public void SetValue(int _newValue, bool bForce = false)
    {
        if(_newValue != m_Value || bForce)
        {
            m_Value = Mathf.Clamp(_newValue, 0, m_MaxValue);

            UpdateBarPosition();

            if(m_OnScrollDelegate != null)
            {
                m_OnScrollDelegate();
            }
        }
    }
	
    public void SetNormalizedValue(float _fValue)
    {
        SetValue((int)(_fValue * m_MaxValue));
    }

    public int GetValue()
    {
        return m_Value;
    }

    public float GetNormalizedValue()
    {
        // Example: value 3 of max 6 gives 0.5, and since the max is at least 1 there is no
        // division by zero.
        return (float)m_Value / (float)m_MaxValue;
    }

    private void UpdateBarPosition()
    {
        m_BarItem.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, GetNormalizedValue() * (m_BarRect.sizeDelta.x - m_BarItem.sizeDelta.x), m_BarItem.sizeDelta.x);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        IsSelectedInEventSystem();
    }
}
}
