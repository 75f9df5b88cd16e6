/*
 * Marker node whose output contacts define a function graph's inputs. It has no logic of its own.
 */
using UnityEngine;
using Dralavia.VSL;

namespace Dralavia.VSL
{
    [VSLNodeAttribute("Function Input", "Functions/",
        IsTriggerNode = true,
        CreateOutputExecutionNode = false)]
    public class CFunctionInputNode : CVSLNode
    {
    }
}
