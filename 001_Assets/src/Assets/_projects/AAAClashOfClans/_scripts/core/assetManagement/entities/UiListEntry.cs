/*
 * Base for entries managed by UiList, which assigns Index and List; an optional button reports
 * clicks back to that list by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiListEntry : MonoBehaviour
{
    #region properties
    public int Index { get; set; }

    public UiList List { get; set; }
    #endregion properties

    #region members
    #region inspector
    #endregion inspector
    public Button m_optionalButton;

    #endregion members

    #region methods
    protected virtual void Awake()
    {
        // Paired with the removal in OnDestroy; an override that skips the base call leaves the
        // button unwired or the listener still attached.
        if(m_optionalButton)
        {
            m_optionalButton.onClick.AddListener(OnEntrySelected);
        }
    }

    private void OnEntrySelected()
    {
        // Requires List to have been set by UiList.AddEntry or FetchEntries before the first
        // click.
        List.NotifyEntryClicked(Index);
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void OnDestroy()
    {
        if (m_optionalButton)
        {
            m_optionalButton.onClick.RemoveListener(OnEntrySelected);
        }
    }

    public virtual void UpdateState()
    {

    }
    #endregion methods
}
