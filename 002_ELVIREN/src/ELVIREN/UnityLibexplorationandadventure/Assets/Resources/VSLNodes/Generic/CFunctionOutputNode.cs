/*
 * Marker node whose input contacts define a function graph's outputs. It carries no logic of its
 * own.
 */
using UnityEngine;
using Dralavia.VSL;

namespace Dralavia.VSL
{
    [VSLNodeAttribute("Function Output", "Functions/", 
        CreateOutputExecutionNode = false,
        IsTriggerNode = true)]
    public class CFunctionOutputNode : CVSLNode
    {
    }
}
