/*
 * A latching boolean node. The first update that finds "Trigger" true sets the latch, calls the
 * OnTrigger hook and fires the "OnTrigger" exec output once. The "Triggered" output then stays
 * true until an exec pulse arrives on "Reset". Initialize subscribes the reset handler and
 * OnFinished unsubscribes it, so the two calls must come in pairs. The latch is saved to and
 * restored from savegames under the key "t". XML serialization adds nothing to the base behaviour.
 */
using UnityEngine;
using Dralavia.VSL;
using System.Reflection;
using System.Collections.Generic;

[Obfuscation(Feature = "renaming", ApplyToMembers = false)]
[VSLNodeAttribute("Boolean Trigger", "Logic/")]
[NodeInputContactAttribute("Trigger", typeof(CBoolContact))]
[NodeInputContactAttribute("Reset", typeof(CExecContact))]
[NodeOutputContactAttribute("Triggered", typeof(CBoolContact))]
[NodeOutputContactAttribute("OnTrigger", typeof(CExecContact))]
public class CBooleanTriggerNode : CVSLNode
{
    private CExecContact m_ResetExecContact;

    private bool m_Triggered;
    public virtual bool Triggered
    {
        get
        {
            return m_Triggered;
        }
    }

    public override void Initialize(int id, string name)
    {
        base.Initialize(id, name);

        // The Reset contact is looked up once, here. If the node has no Reset exec input, nothing
        // can ever clear the latch.
        this.m_ResetExecContact = GetInput("Reset") as CExecContact;
        if (this.m_ResetExecContact != null)
        {
            this.m_ResetExecContact.OnExec += OnExecReset;
        }
    }

    public override void OnFinished()
    {
        base.OnFinished();

        if (this.m_ResetExecContact != null)
        {
            this.m_ResetExecContact.OnExec -= OnExecReset;
        }
    }

    public override void Update()
    {
        base.Update();
        CGenericNodeContactValue<bool> triggerContact = GetInput("Trigger") as CGenericNodeContactValue<bool>;
        CGenericNodeContactValue<bool> triggeredContact = GetOutput("Triggered") as CGenericNodeContactValue<bool>;
        CExecContact onTriggerContact = GetOutput("OnTrigger") as CExecContact;

        if (triggerContact != null)
        {
            if (triggerContact.Value)
            {
                // Only a false-to-true change fires. For example, Trigger reading true, true,
                // false, true over four updates fires once, on the first update, and stays latched
                // until Reset.
                if (!m_Triggered)
                {
                    // The container is flagged dirty whenever the latch changes, both here and in
                    // OnExecReset.
                    ParentContainer.SetDirty();
                    OnTrigger();
                    if (onTriggerContact != null)
                    {
                        onTriggerContact.Execute();
                    }
                }
                m_Triggered = true;
            }
        }
        if (triggeredContact != null)
        {
            // The output reads the virtual property rather than the field, so a subclass override
            // changes the reported value.
            triggeredContact.Value = Triggered;
        }
    }

    /// <summary>
    /// This is a hook for subclasses. It runs once per latch, before the OnTrigger exec output
    /// fires.
    /// </summary>
    protected virtual void OnTrigger()
    {

    }

    private void OnExecReset()
    {
        // A reset while the latch is already clear does nothing and does not dirty the container.
        if (m_Triggered)
        {
            m_Triggered = false;
            ParentContainer.SetDirty();
        }
    }

    public override void SerializeToSavegame(IVSLSerializable serialized)
    {
        if (serialized != null)
        {
            serialized.Set("t", m_Triggered);
        }
        else
        {
            // Saving with a null target only logs an error, whereas loading with one throws.
            CDralaviaDebug.LogError("serialized needs to be of type CSerializedVSLNode for a CVSLBooleanTriggerNode!");
        }
    }

    public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
    {
        if (serialized != null)
        {
            m_Triggered = serialized.GetBool("t");
        }
        else
        {
            throw new System.ArgumentException("serialized needs to be of type CSerializedVSLNode for a CVSLBooleanTriggerNode!");
        }
    }

    public override bool HasSavegameSerialization
    {
        get
        {
            return true;
        }
    }

    public override void Serialize(Dralavia.Xml.XmlNode myNode, Dictionary<CNodeContact, Dralavia.Xml.XmlElement> serializedContacts)
    {
        base.Serialize(myNode, serializedContacts);
    }

    public override void DeSerialize(Dralavia.Xml.XmlNode myNode)
    {
        base.DeSerialize(myNode);
    }
}
