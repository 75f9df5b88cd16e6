/*
 * Keeps at most one GameObject of m_ObjectList active and remembers it in m_activeObject.
 * SwitchObject deactivates every listed object and then activates the chosen one.
 * SwitchChildObject passes an id on to a CUGuiObjectSwitcher on the active object, so switchers
 * can nest. GetCurrentObjectId maps the active object back to its index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Game
{
public class CUGuiObjectSwitcher : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> m_ObjectList;

    private GameObject	m_activeObject = null;

    public void SwitchChildObject(int _uId)
    {
        if(m_activeObject == null)
        {
            return;
        }

        CUGuiObjectSwitcher controlledSwitcher = m_activeObject.GetComponent<CUGuiObjectSwitcher>();
        if(controlledSwitcher != null)
        {
            controlledSwitcher.SwitchObject(_uId);
        }
    }

    public void SwitchObject(int _uiId)
    {
        if(m_ObjectList == null)
        {
            CDralaviaDebug.LogWarning("Object Switcher has no List Definition: " + this.name);
            return;
        }
        // An id equal to Count or larger keeps the previous selection untouched.
        if(_uiId >= m_ObjectList.Count)
        {
            CDralaviaDebug.LogWarning("Object Switcher id exceeds defined count in: " + this.name);
            return;
        }

        // Cleared first, so a null entry at the chosen id ends with nothing active and
        // GetCurrentObjectId returning -1.
        m_activeObject = null;
        for(int i= 0; i<m_ObjectList.Count; ++i)
        {
            if(m_ObjectList[i] == null)
            {
                continue;
            }

            m_ObjectList[i].SetActive(false);

            if(i == _uiId)
            {
                m_activeObject = m_ObjectList[i];
            }
        }

        if(m_activeObject != null)
        {
            m_activeObject.SetActive(true);
        }
    }

    public int GetCurrentObjectId()
    {
        if(m_ObjectList == null || m_ObjectList.Count == 0)
        {
            return -1;
        }

        for(int i=0; i<m_ObjectList.Count; ++i)
        {
            if(m_ObjectList[i] == null)
            {
                continue;
            }

            if(m_ObjectList[i].Equals(m_activeObject))
            {
                return i;
            }
        }

        return -1;
    }
}
}
