/*
 * Holds arithmetic and conversion nodes for the graph, plus a stored-sum node and a timer. The
 * float and int math nodes fold every input of their contact type through one operation chosen by
 * a serialized enum. The fold starts with Input1 and Input2 and continues over any extra inputs in
 * contact order. The conversion nodes map a bool to 0 or 1, and an int to a bool by whether it is
 * positive. The sum node keeps a running total that is written to save games. The timer node
 * counts seconds through a per-update callback from the timer manager and fires exec outputs on
 * start, stop, reset, each new whole second and a time limit.
 */
using System;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;
using Dralavia.Xml;

namespace Dralavia.VSL
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)] // Exclude from obfuscation
    [VSLNode("Math", "Math/")]
    [NodeInputContact("Input1", typeof(CFloatContact))]
    [NodeInputContact("Input2", typeof(CFloatContact))]
    [NodeOutputContact("Result", typeof(CFloatContact))]
    public class CMathNode : CVSLNode
    {
        /// <summary>
        /// Operation used by both math nodes. Its integer value, not its name, is what gets
        /// serialized, so reordering these members would change the meaning of saved graphs.
        /// </summary>
        public enum EMathType
        {
            ADD,
            SUBTRACT,
            MULTIPLY,
            DIVIDE,
            MIN,
            MAX,
        }

        private EMathType m_MathType;
        public EMathType MathType
        {
            get { return m_MathType; }
            set { m_MathType = value; }
        }


        public override void Update()
        {
            base.Update();

            // The node relies on Input1, Input2 and Result existing as float contacts. They are
            // fetched by name and used directly.
            CGenericNodeContactValue<float> firstInput = GetInput("Input1") as CGenericNodeContactValue<float>;
            CGenericNodeContactValue<float> secondInput = GetInput("Input2") as CGenericNodeContactValue<float>;
            CGenericNodeContactValue<float> output = GetOutput("Result") as CGenericNodeContactValue<float>;
            float val;
            CFloatContact other = null;

            switch (m_MathType)
            {
                case EMathType.ADD:
                    // Example: inputs 2 and 3 with one extra float input of 4 give 2 + 3 + 4 = 9.
                    val = firstInput.Value + secondInput.Value;

                    // Extra inputs are compared by reference to skip Input1 and Input2, which the
                    // first step already used. Every other float contact joins the fold in
                    // InputContacts order.
                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CFloatContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val += other.Value;
                        }
                    }
                    break;
                case EMathType.SUBTRACT:
                    // Every extra input is subtracted from the running result, for example 10 - 3
                    // - 2 = 5.
                    val = firstInput.Value - secondInput.Value;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CFloatContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val -= other.Value;
                        }
                    }
                    break;
                case EMathType.MULTIPLY:
                    val = firstInput.Value * secondInput.Value;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CFloatContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val *= other.Value;
                        }
                    }
                    break;
                case EMathType.DIVIDE:
                    // Float division by zero follows IEEE rules and gives Infinity or NaN instead
                    // of throwing; the int node returns 0 in that case. Example: 12 / 3 / 2 = 2.
                    val = firstInput.Value / secondInput.Value;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CFloatContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val /= other.Value;
                        }
                    }
                    break;
                case EMathType.MIN:
                    // MIN and MAX reduce over all float inputs. For example, inputs 5, 2 and 7
                    // give 2 for MIN and 7 for MAX.
                    val = Mathf.Min(firstInput.Value, secondInput.Value);

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CFloatContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val = Mathf.Min(val, other.Value);
                        }
                    }                    
                    break;
                case EMathType.MAX:
                    val = Mathf.Max(firstInput.Value, secondInput.Value);

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CFloatContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val = Mathf.Max(val, other.Value);
                        }
                    }
                    break;
                default:
                    // An enum value outside the listed members, which a loaded integer can
                    // produce, yields 0.
                    val = 0.0f;
                    break;
            }

            output.Value = val;
        }
        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, Dralavia.Xml.XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            // Stored as the member's integer, so MULTIPLY is written as "2".
            Dralavia.Xml.XmlHelper.AddAttribute(myNode, "mathType", ((int)m_MathType).ToString());
        }
        public override void DeSerialize(Dralavia.Xml.XmlNode myNode)
        {
            base.DeSerialize(myNode);

            int val;
            // When the attribute is missing or is not an int, the current MathType is kept, which
            // is ADD for a new node.
            if (Dralavia.Xml.XmlHelper.ParseInt(myNode, "mathType", out val))
            {
                // The cast accepts any integer. A value outside the enum falls to the default case
                // in Update.
                m_MathType = (EMathType)val;
            }
        }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = false)] // Exclude from obfuscation
    [VSLNode("Math Int", "Math/")]
    [NodeInputContact("Input1", typeof(CIntContact))]
    [NodeInputContact("Input2", typeof(CIntContact))]
    [NodeOutputContact("Result", typeof(CIntContact))]
    public class CMathIntNode : CVSLNode
    {
        /// <summary>
        /// Uses CMathNode's enum, so both math nodes store the same integer for the same operation.
        /// </summary>
        private CMathNode.EMathType m_MathType;
        public CMathNode.EMathType MathType
        {
            get { return m_MathType; }
            set { m_MathType = value; }
        }


        public override void Update()
        {
            base.Update();

            CGenericNodeContactValue<int> firstInput = GetInput("Input1") as CGenericNodeContactValue<int>;
            CGenericNodeContactValue<int> secondInput = GetInput("Input2") as CGenericNodeContactValue<int>;
            CGenericNodeContactValue<int> output = GetOutput("Result") as CGenericNodeContactValue<int>;
            int val;
            CIntContact other = null;

            switch (m_MathType)
            {
                case CMathNode.EMathType.ADD:
                    // In C#'s default unchecked context, an int sum or product beyond the int
                    // range wraps around instead of throwing.
                    val = firstInput.Value + secondInput.Value;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CIntContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val += other.Value;
                        }
                    }
                    break;
                case CMathNode.EMathType.SUBTRACT:
                    val = firstInput.Value - secondInput.Value;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CIntContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val -= other.Value;
                        }
                    }
                    break;
                case CMathNode.EMathType.MULTIPLY:
                    val = firstInput.Value * secondInput.Value;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CIntContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val *= other.Value;
                        }
                    }
                    break;
                case CMathNode.EMathType.DIVIDE:
                    // A zero divisor gives 0 instead of throwing DivideByZeroException. Int
                    // division truncates toward zero, so 7 / 2 = 3 and -7 / 2 = -3.
                    val = (secondInput.Value != 0) ? firstInput.Value / secondInput.Value : 0;

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CIntContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val = (other.Value != 0) ? val / other.Value : 0;
                        }
                    }
                    break;
                case CMathNode.EMathType.MIN:
                    val = System.Math.Min(firstInput.Value, secondInput.Value);

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CIntContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val = System.Math.Min(val, other.Value);
                        }
                    }
                    break;
                case CMathNode.EMathType.MAX:
                    val = System.Math.Max(firstInput.Value, secondInput.Value);

                    foreach (CNodeContact contact in this.InputContacts)
                    {
                        other = contact as CIntContact;
                        if (other != null && other != firstInput && other != secondInput)
                        {
                            // it's added already, no need to check second time
                            val = System.Math.Max(val, other.Value);
                        }
                    }
                    break;
                default:
                    val = 0;
                    break;
            }

            output.Value = val;
        }
        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, Dralavia.Xml.XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            Dralavia.Xml.XmlHelper.AddAttribute(myNode, "mathType", ((int)m_MathType).ToString());
        }
        public override void DeSerialize(Dralavia.Xml.XmlNode myNode)
        {
            base.DeSerialize(myNode);

            int val;
            if (Dralavia.Xml.XmlHelper.ParseInt(myNode, "mathType", out val))
            {
                m_MathType = (CMathNode.EMathType)val;
            }
        }
    }

    [VSLNode("Bool To Int", "Math/")]
    [NodeInputContact("Bool", typeof(CBoolContact))]
    [NodeOutputContact("Int", typeof(CIntContact))]
    public class CBoolToIntNode : CVSLNode
    {
        public override void Update()
        {
            base.Update();

            CGenericNodeContactValue<bool> inputVal = GetInput("Bool") as CGenericNodeContactValue<bool>;
            CGenericNodeContactValue<int> outputVal = GetOutput("Int") as CGenericNodeContactValue<int>;

            // Maps true to 1 and false to 0.
            outputVal.Value = (inputVal.Value) ? 1 : 0;
        }
    }

    [VSLNode("Int To Bool", "Math/")]
    [NodeInputContact("Int", typeof(CIntContact))]
    [NodeOutputContact("Bool", typeof(CBoolContact))]
    public class CIntToBoolNode : CVSLNode
    {
        public override void Update()
        {
            base.Update();

            CGenericNodeContactValue<int> inputVal = GetInput("Int") as CGenericNodeContactValue<int>;
            CGenericNodeContactValue<bool> outputVal = GetOutput("Bool") as CGenericNodeContactValue<bool>;

            // Only values greater than zero map to true. Zero and negative values, such as -3,
            // give false.
            outputVal.Value = (inputVal.Value > 0) ? true : false;
        }
    }

    /// <summary>
    /// Computes the sum of all values.
    /// </summary>
    [Obsolete("Use IntVariableNode/IntVariableCounterNode/IntGetSetNode instead")]
    [NodeInputContact("Value", typeof(CFloatContact))]
    [NodeInputContact("Add", typeof(CBoolContact))]
    [NodeInputContact("Set", typeof(CBoolContact))]
    [NodeInputContact("Reset", typeof(CBoolContact))]
    [NodeOutputContact("Value", typeof(CFloatContact))]
    public class CQuestStoredSumNode : CVSLNode
    {
        // Current sum
        private float m_Sum = 0.0f;
        /// <summary>
        /// Exposes the running total directly. Setting it neither marks the container dirty nor
        /// requests an update.
        /// </summary>
        public float Sum
        {
            get { return m_Sum; }
            set { m_Sum = value; }
        }

        public override void Update()
        {
            base.Update();

            // The control inputs are optional: a missing Add, Set or Reset contact counts as off.
            // Without a Value input the total is not changed and is only written to the output.
            CGenericNodeContactValue<bool> addContact = GetInput("Add") as CGenericNodeContactValue<bool>;
            CGenericNodeContactValue<bool> setContact = GetInput("Set") as CGenericNodeContactValue<bool>;
            CGenericNodeContactValue<bool> resetContact = GetInput("Reset") as CGenericNodeContactValue<bool>;

            CGenericNodeContactValue<float> valueContact = GetInput("Value") as CGenericNodeContactValue<float>;
            CGenericNodeContactValue<float> valOutput = GetOutput("Value") as CGenericNodeContactValue<float>;

            if (valueContact != null)
            {
                // Reset takes priority over Set: with both on, the sum is cleared and Set is
                // ignored. Add below still runs in the same update, so with Reset and Add both on
                // and Value 5, the sum goes 0 and then 5.
                if (resetContact != null && resetContact.Value)
                {
                    // The sum changes only when the value would actually differ. Only then is the
                    // container marked dirty and asked to update this node again, so resetting a
                    // sum that is already zero does nothing.
                    if (m_Sum != 0.0f)
                    {
                        this.ParentContainer.SetDirty();
                        this.ParentContainer.NotifyNodeNeedsUpdate(this);
                        m_Sum = 0.0f;
                    }
                }
                else if (setContact != null && setContact.Value && valueContact.Value != m_Sum)
                {
                    this.ParentContainer.SetDirty();
                    this.ParentContainer.NotifyNodeNeedsUpdate(this);
                    m_Sum = valueContact.Value;
                }

                // Each update in which Add is true adds Value again. For example, Value 2 held
                // across three updates adds 6.
                if (addContact != null && addContact.Value && valueContact.Value != 0.0f)
                {
                    this.ParentContainer.SetDirty();
                    this.ParentContainer.NotifyNodeNeedsUpdate(this);
                    m_Sum += valueContact.Value;
                }
            }

            if (valOutput != null)
            {
                valOutput.Value = m_Sum;
            }
        }

        public override void SerializeToSavegame(IVSLSerializable serialized)
        {
            base.SerializeToSavegame(serialized);

            // Saved under the key "s", which DeSerializeFromSaveGame reads back.
            serialized.Set("s", m_Sum);
        }

        public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
        {
            base.DeSerializeFromSaveGame(serialized);

            m_Sum = serialized.GetFloat("s");
        }

        /// <summary>
        /// Reports that this node writes data through SerializeToSavegame, overriding the base
        /// default of false.
        /// </summary>
        public override bool HasSavegameSerialization
        {
            get
            {
                return true;
            }
        }
    }

    [VSLNode("Timer", "Math/", IsTriggerNode = true, CreateOutputExecutionNode = false)]
    [NodeInputContact("Start", typeof(CExecContact))]
    [NodeInputContact("Stop", typeof(CExecContact))]
    [NodeInputContact("Reset", typeof(CExecContact))]
    [NodeInputContact("TimeLimit", typeof(CIntContact))]
    [NodeOutputContact("Elapsed Time", typeof(CIntContact))]
    [NodeOutputContact("IsRunning", typeof(CBoolContact))]
    [NodeOutputContact("Start", typeof(CExecContact))]
    [NodeOutputContact("Stop", typeof(CExecContact))]
    [NodeOutputContact("Reset", typeof(CExecContact))]
    [NodeOutputContact("OnTimer", typeof(CExecContact))]
    [NodeOutputContact("OnTimeLimit", typeof(CExecContact))]
    public class CTimerNode : CVSLNode
    {
        /// <summary>
        /// Handle of the active repeating timer. It is non-null exactly while the timer is running,
        /// which is what IsRunning reports.
        /// </summary>
        private CTimerManager.STimer m_Timer = null;
        /// <summary>
        /// Seconds accumulated since the last start or reset, summed from frame deltas as a double.
        /// </summary>
        private double m_SecondsElapsed;

        private CExecContact m_StartExecContact;
        private CExecContact m_StopExecContact;
        private CExecContact m_ResetExecContact;
        private CExecContact m_OutputStartExecContact;
        private CExecContact m_OutputStopExecContact;
        private CExecContact m_OutputResetExecContact;
        private CExecContact m_OutputOnTimerExecContact;
        private CExecContact m_OutputOnTimeLimitReachedExecContact;

        private CGenericNodeContactValue<int> m_OutputElapsed;
        private CGenericNodeContactValue<bool> m_OutputIsRunning;
        private CGenericNodeContactValue<int> m_InputTimeLimit;

        public bool IsRunning { get { return (m_Timer != null); } }
        /// <summary>
        /// Looks up the contacts once and caches them. The three exec inputs are connected to
        /// handlers, so this node reacts to Start, Stop and Reset through those events rather than
        /// through Update.
        /// </summary>
        public override void Initialize(int id, string name)
        {
            base.Initialize(id, name);

            m_StartExecContact = GetInput("Start") as CExecContact;
            m_StopExecContact = GetInput("Stop") as CExecContact;
            m_ResetExecContact = GetInput("Reset") as CExecContact;

            m_OutputStartExecContact = GetOutput("Start") as CExecContact;
            m_OutputStopExecContact = GetOutput("Stop") as CExecContact;
            m_OutputResetExecContact = GetOutput("Reset") as CExecContact;
            m_OutputOnTimerExecContact = GetOutput("OnTimer") as CExecContact;
            m_OutputOnTimeLimitReachedExecContact = GetOutput("OnTimeLimit") as CExecContact;

            m_OutputElapsed = GetOutput("Elapsed Time") as CGenericNodeContactValue<int>;
            m_OutputIsRunning = GetOutput("IsRunning") as CGenericNodeContactValue<bool>;
            m_InputTimeLimit = GetInput("TimeLimit") as CGenericNodeContactValue<int>;

            // These subscriptions are removed in OnFinished.
            m_StartExecContact.OnExec += OnExecStart;
            m_StopExecContact.OnExec += OnExecStop;
            m_ResetExecContact.OnExec += OnExecReset;
        }

        private void StopTimer()
        {
            if (m_Timer != null)
                CTimerManager.Instance.RemoveTimer(m_Timer);
            m_Timer = null;
        }

        public override void OnFinished()
        {
            m_StartExecContact.OnExec -= OnExecStart;
            m_StopExecContact.OnExec -= OnExecStop;
            m_ResetExecContact.OnExec -= OnExecReset;

            // CTimerManager.Instance is checked here, so removing the timer is skipped when no
            // manager exists.
            if (m_Timer != null && CTimerManager.Instance != null)
                CTimerManager.Instance.RemoveTimer(m_Timer);

            base.OnFinished();
        }

        private void OnExecStart()
        {
            // Starting always restarts the count from zero and replaces any timer that is already
            // running.
            m_SecondsElapsed = 0;

            StopTimer();
            // The callback ticks the node and then calls RepeatAfterUpdates(1) on its timer.
            // StopTimer takes the timer out of the manager.
            m_Timer = CTimerManager.Instance.AddWaitForUpdates("", 1, (t) =>
            {
                OnTimerUpdate();
                t.RepeatAfterUpdates(1);
            });
            // Ticks once right away, so the outputs reflect the new state immediately. This first
            // tick already adds the current Time.deltaTime.
            OnTimerUpdate();

            m_OutputStartExecContact.Execute();
        }

        private void OnExecReset()
        {
            // Reset clears the count but leaves a running timer running, so counting continues
            // from zero.
            m_SecondsElapsed = 0;
            m_OutputElapsed.Value = 0;

            m_OutputResetExecContact.Execute();
        }

        private void OnExecStop()
        {
            StopTimer();
            m_OutputStopExecContact.Execute();
        }

        /// <summary>
        /// Stops the timer. The Stop output fires only when _bExecStopOutput is true.
        /// </summary>
        public void OnAbbort( bool _bExecStopOutput = false)
        {
            StopTimer();
            if (_bExecStopOutput)
                m_OutputStopExecContact.Execute();
        }

        private void OnTimerUpdate()
        {
            // Compares whole seconds before and after adding this frame's delta. At 0.98 s plus
            // 0.03 s, the whole-second count goes from 0 to 1, so OnTimer fires. A delta large
            // enough to cross two seconds still fires it only once.
            int oldElapsed = (int)m_SecondsElapsed;
            m_SecondsElapsed += Time.deltaTime;
            int elapsedSeconds = (int)m_SecondsElapsed;

            m_OutputElapsed.Value = elapsedSeconds;
            if (elapsedSeconds > oldElapsed)
            {
                m_OutputOnTimerExecContact.Execute();
            }

            int timeLimit = m_InputTimeLimit.Value;
            // A limit of 0 or less means no limit. With a limit of 5, the timer stops on the tick
            // where the elapsed time first reaches 5, and OnTimeLimit fires.
            if (timeLimit > 0 && elapsedSeconds >= timeLimit)
            {
                StopTimer();
                m_OutputOnTimeLimitReachedExecContact.Execute();
            }

            // The IsRunning output is refreshed only here, during ticks. Because it is written
            // after the limit check, it becomes false on the tick where the limit is reached.
            m_OutputIsRunning.Value = IsRunning;
        }
    }
}
