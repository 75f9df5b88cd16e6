/*
 * Quest node that, on each Update, sets the active state of the input GameObject, or of its direct
 * children only when "Work On Children" is true. It can also record each change through
 * CAdvPersistHelper. A null input only logs an error.
 */
using Game;
using Dralavia.VSL;
using UnityEngine;
using Object = UnityEngine.Object;


[VSLNode("Set GameObject Active", Category = "Quest/")]

public class CSetGameObjectActive : CVSLNode
{
    [NodeInputContactField("GameObject")]
    CGameObjectContact m_InputRootGameObject;

    [NodeInputContactField("Active")]
    CBoolContact m_InputSetActive;
    
    [NodeInputContactField("Work On Children")]
    CBoolContact m_InputWorkOnChildren;

    [NodeInputContactField("Update Persistent State")]
	CBoolContact m_InputUpdatePersistentState;

    public override void Update()
    {
        base.Update();

        GameObject go = m_InputRootGameObject.Value;

        if (go)
        {
            if (m_InputWorkOnChildren.Value)
            {
                if (go.transform.childCount > 0)
                {
                    // Enumerating a Transform visits direct children only, and the root itself is
                    // left unchanged.
                    foreach (Transform child in go.transform)
                    {
                        SetGameObjectActive(child.gameObject);
                    }
                }
            }
            else
            {
                SetGameObjectActive(go);
            }
        }
        else
        {
            CDralaviaDebug.LogError("Quest: Node " + ID + ": The GameObject was null!");
        }
    }

    private void SetGameObjectActive(GameObject _go)
    {
        _go.SetActive(m_InputSetActive.Value);
		// The persistent-state update runs per object, after SetActive, and only when that input
		// is true.
		if ( m_InputUpdatePersistentState.Value == true ) 
        {
            CAdvPersistHelper.UpdateState(_go);
        }
	}
}
