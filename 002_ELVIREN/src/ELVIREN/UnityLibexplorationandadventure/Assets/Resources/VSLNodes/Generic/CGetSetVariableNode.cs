/*
 * Bool version of a get/set node bound to a variable node. Getting, and every update, copies the
 * variable's value to the "Value" output. Setting first refreshes the "Value" input, writes it to
 * the variable and then mirrors the result on the output. The Variable binding and the base OnGet
 * and OnSet hooks come from CGetSetVariableNode.
 */
using UnityEngine;
using Dralavia.VSL;
using System;

namespace Dralavia.VSL
{
    [VSLNode("Get-Set Bool", "Variables/Bool/", IsTriggerNode=true)]
    [NodeInputContact("Value", typeof(CBoolContact))]
    [NodeOutputContact("Value", typeof(CBoolContact))]
    public class CBoolGetSetVariableNode : CGetSetVariableNode
    {
        protected override void OnGet()
        {
            CGenericNodeContactValue<bool> output = GetOutput("Value") as CGenericNodeContactValue<bool>;
            CBoolVariableNode variable = Variable as CBoolVariableNode;
            // The bound Variable must be a CBoolVariableNode and the Value contacts must exist.
            // Nothing here checks for null before use.
            output.Value = variable.Value;
            base.OnGet();
        }

        public override void Update()
        {
            base.Update();
            CGenericNodeContactValue<bool> output = GetOutput("Value") as CGenericNodeContactValue<bool>;
            CBoolVariableNode variable = Variable as CBoolVariableNode;
            output.Value = variable.Value;
        }

        /// <summary>
        /// Reports bool as the value type this node reads and writes.
        /// </summary>
        public override Type VariableType
        {
            get { return typeof(bool); }
        }

        protected override void OnSet()
        {
            CGenericNodeContactValue<bool> output = GetOutput("Value") as CGenericNodeContactValue<bool>;
            CGenericNodeContactValue<bool> input = GetInput("Value") as CGenericNodeContactValue<bool>;
            CBoolVariableNode variable = Variable as CBoolVariableNode;
            // The input is refreshed first so that the write uses the latest linked value rather
            // than a stale one.
            input.Update();
            variable.Value = input.Value;
            output.Value = variable.Value;
            base.OnSet();
        }
    }
}
