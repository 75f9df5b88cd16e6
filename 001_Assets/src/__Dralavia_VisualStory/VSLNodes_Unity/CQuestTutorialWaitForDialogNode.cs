/*
 * Tutorial visual-script node that waits for a CLogicManager event with a chosen action, an
 * optional logic class name and optional quest parameters. Update registers the node as a
 * listener: at once when an "On Triggered" exec output exists, otherwise once the "Trigger" bool
 * input is true. OnLogicAction filters the incoming events, and SetLogicAdded records a match and
 * tells the parent container the node needs an update. On a later Update the listener is removed
 * and the node either executes its exec output or sets its "Triggered" bool output. Settings go to
 * XML, and only the match flag goes into savegames.
 */
using System.Collections.Generic;
using Dralavia.VSL;
using UnityEngine;
using Dralavia.Xml;
using UnityEngine.Serialization;
using UnityEngine.UI;
using EnumExtensions;

[VSLNode("Wait for Dialog", Description = "", Category = "Tutorial/")]
[NodeOutputContact("On Triggered", "", typeof(CExecContact))]
//---------------------------------------------------------------------------------------------------
public class CQuestTutorialWaitForDialogNode : CQuestTutorialNode, ILogicManagerListener
{
    /// <summary>
    /// Required parameter strings, where a null or empty entry acts as a wildcard in CheckParams;
    /// it starts as an empty array so loops over it need no null check.
    /// </summary>
    private string[] m_Params = new string[0];

    /// <summary>
    /// Set once a matching logic event arrives; this is the value written to savegames.
    /// </summary>
    private bool m_LogicAdded;
    /// <summary>
    /// Set when listening starts, so the listener is added only once.
    /// </summary>
    private bool m_Triggered;
    private bool m_FilterByClassName;
    private string m_ClassName;
    /// <summary>
    /// Only whether this is above zero matters for matching; the count that is compared is
    /// m_Params.Length.
    /// </summary>
    private int m_NumQuestParameters;
    private CLogicManager.EAction m_Action;

    //---------------------------------------------------------------------------------------------------
    public bool LogicAdded
    {
        get { return m_LogicAdded; }
        set { m_LogicAdded = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public bool Triggered
    {
        get { return m_Triggered; }
        set { m_Triggered = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public bool FilterByClassName
    {
        get { return m_FilterByClassName; }
        set { m_FilterByClassName = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public string ClassName
    {
        get { return m_ClassName; }
        set { m_ClassName = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public int NumQuestParameters
    {
        get { return m_NumQuestParameters; }
        set { m_NumQuestParameters = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public string[] Params
    {
        get { return m_Params; }
        set { m_Params = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public CLogicManager.EAction Action
    {
        get { return m_Action; }
        set { m_Action = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public override void Update()
    {
        base.Update();

        // Contacts are looked up by name, and the "as" casts give null when a contact is absent or
        // of another type.
        CGenericNodeContactValue<bool> inputTrigger = GetInput("Trigger") as CGenericNodeContactValue<bool>;

        CGenericNodeContactValue<bool> outputTriggered = GetOutput("Triggered") as CGenericNodeContactValue<bool>;

        CExecContact onTriggered = GetOutput("On Triggered") as CExecContact;
        // Exec mode: listening starts on the first Update without waiting for any input.
        if (onTriggered != null)
        {
            if (m_Triggered == false)
            {
                m_Triggered = true;
                CLogicManager.Instance.AddListener(this);
            }

            // After a match, stop listening and run whatever is connected to the exec output.
            if (m_LogicAdded)
            {
                CLogicManager.Instance.RemoveListener(this);
                onTriggered.Execute();
            }
        }

        if (inputTrigger != null)
        {
            // Bool-input mode: listening starts only once the input is true.
            if (m_Triggered == false && inputTrigger != null && inputTrigger.Value)
            {
                m_Triggered = true;
                CLogicManager.Instance.AddListener(this);
            }

            if (m_Triggered && m_LogicAdded)
            {
                CLogicManager.Instance.RemoveListener(this);

                // The output is written only on its change from false to true.
                if (outputTriggered != null && outputTriggered.Value == false)
                    outputTriggered.Value = true;
            }
        }
    }

    //---------------------------------------------------------------------------------------------------
    int CheckParams(List<string> _Params)
    {
        // Counts each required slot that is empty or equals a supplied entry; a slot equal to
        // several supplied entries counts once per entry. Example: required {"a", ""} with
        // supplied {"a", "b"} gives 1 + 1 = 2.
        int nMatchingParams = 0;
        for (int i = 0; i < m_Params.Length; ++i)
        {
            if (string.IsNullOrEmpty(m_Params[i]))
            {
                ++nMatchingParams;   // empty Parameter slot counts as matching
                continue;
            }
            for (int j = 0; j < _Params.Count; ++j)
            {
                if (m_Params[i] == _Params[j])
                    ++nMatchingParams;
            }
        }
        return nMatchingParams;
    }

    //---------------------------------------------------------------------------------------------------
    public void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action)
    {
        CDralaviaDebug.Log("Logic Event: " + _Action.ToString() + " Type: " + _Logic.GetType().Name);

        // Filters in order: the action, then the class name when that filter is on, then the quest
        // parameters when NumQuestParameters > 0.
        if (_Action == m_Action)
        {
            if (!m_FilterByClassName || m_ClassName == _Logic.GetType().Name)
            {
                if (NumQuestParameters > 0)
                {
                    // Logic that does not implement ILogicQuestParameters, or returns a null list,
                    // never passes the parameter filter.
                    ILogicQuestParameters logicParams = _Logic as ILogicQuestParameters;
                    if (logicParams != null)
                    {
                        List<string> Params = logicParams.GetQuestParameters();
                        if (Params != null)
                        {
                            int nMatchingParams = CheckParams(Params);
                            // Every required slot must match; with no m_Params entries this is 0
                            // == 0, so any logic that supplies a parameter list passes.
                            if (nMatchingParams == m_Params.Length)
                            {
                                SetLogicAdded();
                            }
                        }
                    }
                }
                else
                {
                    SetLogicAdded();
                }
            }
        }
    }

    //---------------------------------------------------------------------------------------------------
    void SetLogicAdded()
    {
        // Update reads this flag to fire the outputs; when TriggerSaving is set, the container is
        // also marked dirty.
        m_LogicAdded = true;

        ParentContainer.NotifyNodeNeedsUpdate(this);

        if (TriggerSaving)
        {
            this.ParentContainer.SetDirty();
        }
    }

    //---------------------------------------------------------------------------------------------------
    public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
    {
        base.Serialize(myNode, serializedContacts);

        // Each param becomes its own "param" child element, in order, which DeSerialize reads back
        // by counting these children.
        for (int i = 0; i < m_Params.Length; ++i)
        {
            string param = m_Params[i];
            XmlElement paramNode = new XmlElement(myNode);
            myNode.AddChild(paramNode);
            paramNode.Name = "param";
            paramNode.InnerText = param;
        }

        XmlHelper.AddAttribute(myNode, "action", m_Action.ToString());
        XmlHelper.AddAttribute(myNode, "filterClassName", m_FilterByClassName.ToString());
        XmlHelper.AddAttribute(myNode, "className", m_ClassName);
        // NumQuestParameters is stored under the "filterQuest" attribute name.
        XmlHelper.AddAttribute(myNode, "filterQuest", m_NumQuestParameters.ToString());
    }

    //---------------------------------------------------------------------------------------------------
    public override void DeSerialize(XmlNode myNode)
    {
        base.DeSerialize(myNode);

        //parse params
        int nParams = 0;
        // The first pass counts "param" children so the array is reallocated only when its size
        // differs; the second pass fills it in document order.
        foreach (XmlNode paramNode in myNode.ChildNodes)
        {
            if (paramNode.Name == "param")
                ++nParams;
        }
        if (nParams != m_Params.Length)
            m_Params = new string[nParams];

        int nParamIdx = 0;
        foreach (XmlNode paramNode in myNode.ChildNodes)
        {
            if (paramNode.Name == "param")
                m_Params[nParamIdx++] = paramNode.InnerText;
        }

        //parse attributes
        string action;
        // The action is changed only when its attribute parses; the other three fields are passed
        // as out arguments, so they always take what the parser assigns.
        if (XmlHelper.ParseString(myNode, "action", out action))
            m_Action = EnumExtensions.CEnumExtensions.ToEnum<CLogicManager.EAction>(action);

        XmlHelper.ParseBool(myNode, "filterClassName", out m_FilterByClassName);
        XmlHelper.ParseInt(myNode, "filterQuest", out m_NumQuestParameters);
        XmlHelper.ParseString(myNode, "className", out m_ClassName);
    }

    //---------------------------------------------------------------------------------------------------
    public override void SerializeToSavegame(IVSLSerializable serialized)
    {
        // Only the match flag is saved; every other setting comes from the XML.
        serialized.Set("t", m_LogicAdded);
    }

    //---------------------------------------------------------------------------------------------------
    public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
    {
        m_LogicAdded = serialized.GetBool("t");
        // A restored match also counts as triggered, so the next Update fires without listening
        // again; a restored non-match resets the node so that it listens afresh.
        m_Triggered = m_LogicAdded;
    }
}
