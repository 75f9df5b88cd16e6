/*
 * Keeps a parameterless callback list, created on first registration, and invokes every entry when
 * InvokeListeners is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Assertions;

namespace Assets.Helpers
{
    public class Observable
    {
        private List<Action> m_callBacks;

        public void InvokeListeners()
        {
            if (m_callBacks == null)
                return;

            // Runs the newest registration first. Walking backwards means a callback that removes
            // itself during the call does not cause the next one to be skipped.
            for (int i = m_callBacks.Count - 1; i >= 0; --i)
            {
                m_callBacks[i].Invoke();
            }
        }

        public void RegisterCallBack(Action _callBack)
        {
            if (m_callBacks == null)
            {
                m_callBacks = new List<Action>();
            }

            // The same callback can be added twice and then runs twice.
            m_callBacks.Add(_callBack);
        }

        public void ClearCallBack(Action _callBack)
        {
            if (m_callBacks != null)
            {
                // Removes only the first matching entry.
                m_callBacks.Remove(_callBack);
            }
        }

        public void ClearAllCallBacks()
        {
            if (m_callBacks != null)
            {
                m_callBacks.Clear();
            }
        }
    }
}
