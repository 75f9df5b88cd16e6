/*
 * Visual-script node that latches a boolean. Executing Set stores true and executing Reset stores
 * false, and each then fires its own On Set or On Reset output. The Value output is written in the
 * exec handlers and again on every Update, so downstream nodes see the new value both during the
 * triggered chain and in later updates.
 */
using Dralavia;
using Dralavia.VSL;
using UnityEngine;

namespace Game
{
    [VSLNode("Flip Flop", "Logic/", IsTriggerNode = true)]
    [NodeInputContact("Set", typeof(CExecContact))]
    [NodeInputContact("Reset", typeof(CExecContact))]
    [NodeOutputContact("On Set", typeof(CExecContact))]
    [NodeOutputContact("On Reset", typeof(CExecContact))]
    [NodeOutputContact("Value", typeof(CBoolContact))]
    public class CQuestFlipFlopNode : CVSLNode
    {
        private CExecContact setExecOut;
        private CExecContact resetExecOut;
        private CBoolContact valueContact;

        public override void Update()
        {
            base.Update();
            (GetOutput("Value") as CBoolContact).Value = this.Value;
        }


        public bool Value { get; set; }

        public override void Initialize(int id, string name)
        {
            base.Initialize(id, name);

            setExecOut = GetOutput("On Set") as CExecContact;
            resetExecOut = GetOutput("On Reset") as CExecContact;
            valueContact = GetOutput("Value") as CBoolContact;

            (GetInput("Set") as CExecContact).OnExec += () =>
            {
                // The Value output is written before On Set executes, so nodes run by that chain
                // already read the new state. The same order applies to Reset below.
                Value = true;
                valueContact.Value = Value;
                setExecOut.Execute();
            };
            (GetInput("Reset") as CExecContact).OnExec += () =>
            {
                Value = false;
                valueContact.Value = Value;
                resetExecOut.Execute();
            };
        }
    }
}
