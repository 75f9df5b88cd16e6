/*
 * An obsolete counter node. Each update adds one while "Increment" reads true and zeroes the count
 * while "Reset" reads true. The count is published on "Count" and saved under the key "c" in
 * savegames. Unlike the boolean trigger node there is no edge detection. Every update that sees
 * Increment true adds one and queues the node for another update.
 */
using UnityEngine;
using System;

namespace Dralavia.VSL
{
    [System.Obsolete("Use IntVariableNode/IntVariableCounterNode/IntGetSetNode instead")]
    [NodeInputContactAttribute("Increment", typeof(CBoolContact))]
    [NodeInputContactAttribute("Reset", typeof(CBoolContact))]
    [NodeOutputContactAttribute("Count", typeof(CIntContact))]
    public class CQuestCounterNode : CVSLNode
    {
        private int m_CounterValue = 0;
        public int Value
        {
            get
            {
                return m_CounterValue;
            }
        }

        public override void Update()
        {
            base.Update();
            CGenericNodeContactValue<bool> incrementContact = GetInput("Increment") as CGenericNodeContactValue<bool>;
            CGenericNodeContactValue<bool> resetContact = GetInput("Reset") as CGenericNodeContactValue<bool>;
            CGenericNodeContactValue<int> countContact = GetOutput("Count") as CGenericNodeContactValue<int>;

            if (incrementContact != null)
            {
                // Increment is applied before Reset. If both read true in one update, with a count
                // of 4, the count becomes 5 and then 0, so 0 is output and an update is requested.
                if (incrementContact.Value)
                {
                    m_CounterValue += 1;
                    this.ParentContainer.NotifyNodeNeedsUpdate(this);
                    this.ParentContainer.SetDirty();
                }
            }
            if (resetContact != null)
            {
                if (resetContact.Value)
                {
                    int oldValue = this.m_CounterValue;
                    m_CounterValue = 0;
                    // An update is requested only when the reset actually changed the value.
                    // Resetting a count that is already 0 stays quiet.
                    if (oldValue != 0)
                    {
                        this.ParentContainer.NotifyNodeNeedsUpdate(this);
                        this.ParentContainer.SetDirty();
                    }
                }
            }

            if (countContact != null)
            {
                countContact.Value = m_CounterValue;
            }
        }

        public override void SerializeToSavegame(IVSLSerializable serialized)
        {
            base.SerializeToSavegame(serialized);
            // The key "c" must match the one DeSerializeFromSaveGame reads.
            serialized.Set("c", m_CounterValue);
        }

        public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
        {
            base.DeSerializeFromSaveGame(serialized);
            m_CounterValue = serialized.GetInt("c");
        }

        public override bool HasSavegameSerialization
        {
            get
            {
                return true;
            }
        }
    }
}
