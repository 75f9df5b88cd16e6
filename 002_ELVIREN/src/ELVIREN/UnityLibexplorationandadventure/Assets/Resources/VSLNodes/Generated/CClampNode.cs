/*
 * Two nodes clamp a number between their Min and Max inputs on each update, one for floats and one
 * for ints. Both nodes output 0 when the Value input is missing. They pass the value through
 * unclamped unless both bounds are present.
 */
using UnityEngine;
using Dralavia.VSL;
using System.Reflection;

[Obfuscation(Feature = "renaming", ApplyToMembers = false)]
[VSLNodeAttribute("Clamp", "Math/")]
[NodeInputContactAttribute("Value", typeof(CFloatContact))]
[NodeInputContactAttribute("Min", typeof(CFloatContact))]
[NodeInputContactAttribute("Max", typeof(CFloatContact))]
[NodeOutputContactAttribute("Value", typeof(CFloatContact))]
public class CClampNode : CVSLNode
{
    public override void Update()
    {
        base.Update();
        CGenericNodeContactValue<float> valueInput = GetInput("Value") as CGenericNodeContactValue<float>;
        CGenericNodeContactValue<float> minInput = GetInput("Min") as CGenericNodeContactValue<float>;
        CGenericNodeContactValue<float> maxInput = GetInput("Max") as CGenericNodeContactValue<float>;
        CGenericNodeContactValue<float> valueOutput = GetOutput("Value") as CGenericNodeContactValue<float>;
        // The fallback when there is no Value input is 0, which is still clamped if both bounds
        // exist. With Min 2 and Max 5 the output is 2.
        float value = 0.0f;
        if (valueInput != null)
        {
            value = valueInput.Value;
        }
        // Clamping needs both bounds. With Value 7, Min 0 and Max 5 the output is 5. With Max
        // missing, the output is 7.
        if (minInput != null && maxInput != null)
        {
            value = Mathf.Clamp(value, minInput.Value, maxInput.Value);
        }
        if (valueOutput != null)
        {
            valueOutput.Value = value;
        }
    }
}

/// <summary>
/// This is the integer counterpart, with the same missing-input rules.
/// </summary>
[VSLNodeAttribute("Clamp Int", "Math/")]
[NodeInputContactAttribute("Value", typeof(CIntContact))]
[NodeInputContactAttribute("Min", typeof(CIntContact))]
[NodeInputContactAttribute("Max", typeof(CIntContact))]
[NodeOutputContactAttribute("Value", typeof(CIntContact))]
public class CClampIntNode : CVSLNode
{
    public override void Update()
    {
        base.Update();
        CGenericNodeContactValue<int> valueInput = GetInput("Value") as CGenericNodeContactValue<int>;
        CGenericNodeContactValue<int> minInput = GetInput("Min") as CGenericNodeContactValue<int>;
        CGenericNodeContactValue<int> maxInput = GetInput("Max") as CGenericNodeContactValue<int>;
        CGenericNodeContactValue<int> valueOutput = GetOutput("Value") as CGenericNodeContactValue<int>;
        int value = 0;
        if (valueInput != null)
        {
            value = valueInput.Value;
        }
        if (minInput != null && maxInput != null)
        {
            // The int overload of Mathf.Clamp is used here, so no float conversion or rounding
            // takes place.
            value = Mathf.Clamp(value, minInput.Value, maxInput.Value);
        }
        if (valueOutput != null)
        {
            valueOutput.Value = value;
        }
    }
}
