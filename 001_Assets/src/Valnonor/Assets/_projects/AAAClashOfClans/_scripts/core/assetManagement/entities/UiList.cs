/*
 * Keeps an ordered list of UiListEntry objects, either cloned from a hidden template by AddEntry
 * or collected from the children by FetchEntries. Each entry gets its position as Index and a back
 * reference to the list. Clicks therefore come back through NotifyEntryClicked and OnEntryClicked
 * with that index. UpdateEntries asks every entry to refresh itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class UiList : MonoBehaviour
{
    #region properties
    public List<UiListEntry> Entries
    {
        get
        {
            return m_currentEntries;
        }
    }
    #endregion properties

    #region members
    #region inspector
    [Tooltip("Template of a list entry (for dynamic lists)")]
    public UiListEntry m_listEntry;
    #endregion inspector

    private List<UiListEntry> m_currentEntries = new List<UiListEntry>();
    #endregion members

    #region methods
    protected virtual void Awake()
    {
        if(m_listEntry)
        {
            // The template stays hidden; clones are activated in AddEntry, and being inactive
            // keeps the template out of FetchEntries.
            m_listEntry.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Remove all entries
    /// </summary>
    public void RemoveAllEntries()
    {
        int count = m_currentEntries.Count;
        for (int i = 0; i < count; ++i)
        {
            var go = m_currentEntries[i].gameObject;
            // Destroy takes effect at the end of the frame, so deactivating first hides the entry
            // right away.
            go.SetActive(false);
            GameObject.Destroy(go);
        }

        m_currentEntries.Clear();
    }

    public UiListEntry AddEntry()
    {
        var ret = Instantiate(m_listEntry);
        // Index is the list position at creation; for example, after two AddEntry calls the next
        // entry gets Index 2.
        ret.Index = m_currentEntries.Count;
        ret.List = this;
        ret.gameObject.SetActive(true);
        // Places the clone beside the template under the same parent; false keeps its local layout
        // values instead of its world transform.
        ret.transform.SetParent(m_listEntry.transform.parent, false);
        ret.transform.localScale = Vector3.one;
        m_currentEntries.Add(ret);
        return ret;
    }

    public int EntryCount
    {
        get
        {
            return m_currentEntries.Count;
        }
    }

    public UiListEntry Find(Func<UiListEntry, bool> _validator)
    {
        foreach(var e in m_currentEntries)
        {
            if(_validator(e))
            {
                return e;
            }
        }

        return null;
    }

    public void UpdateEntries()
    {
        for (int i = 0; i < m_currentEntries.Count; ++i)
        {
            m_currentEntries[i].UpdateState();
        }
    }

    public UiListEntry GetEntry(int _index)
    {
        // Throws for an index outside 0 to EntryCount minus one.
        return m_currentEntries[_index];
    }

    public void FetchEntries()
    {
        m_currentEntries.Clear();

        //fetch all children with menu entry script attached
        var foundEntries = GetComponentsInChildren<UiListEntry>();

        // GetComponentsInChildren skips inactive objects and includes this object itself, so Index
        // follows the hierarchy order of the active entries only.
        for (int i = 0; i < foundEntries.Length; ++i)
        {
            var entry = foundEntries[i];
            entry.Index = i;
            entry.List = this;
            m_currentEntries.Add(foundEntries[i]);
        }
    }

    public virtual void NotifyEntryClicked(int _idx)
    {
        OnEntryClicked.InvokeIfNotNull(_idx);
    }
    #endregion methods

    public event Action<int> OnEntryClicked;
}
