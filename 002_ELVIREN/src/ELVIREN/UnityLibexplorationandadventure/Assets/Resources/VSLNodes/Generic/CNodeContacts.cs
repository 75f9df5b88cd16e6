/*
 * Concrete value contacts for the node graph, one for each of seven carried types: int, float,
 * Vector3, Vector2, bool, string and GameObject. Each one only closes CGenericNodeContactValue
 * over its type and gives it a factory label. The node attributes then name these classes as
 * contact types.
 */
using System;
using UnityEngine;

namespace Dralavia.VSL
{
    [ContactFactoryAttribute("Int Contact")]
    public class CIntContact : CGenericNodeContactValue<int>
    {

    }

    [ContactFactoryAttribute("Float Contact")]
    public class CFloatContact : CGenericNodeContactValue<float>
    {

    }

    [ContactFactoryAttribute("Vector3 Contact")]
    public class CVector3Contact : CGenericNodeContactValue<Vector3>
    {

    }

    [ContactFactoryAttribute("Vector2 Contact")]
    public class CVector2Contact : CGenericNodeContactValue<Vector2>
    {

    }

    [ContactFactoryAttribute("Bool Contact")]
    public class CBoolContact : CGenericNodeContactValue<bool>
    {

    }

    [ContactFactoryAttribute("String Contact")]
    public class CStringContact : CGenericNodeContactValue<string>
    {

    }

    [ContactFactoryAttribute("GameObject Contact")]
    public class CGameObjectContact : CGenericNodeContactValue<UnityEngine.GameObject>
    {

    }
}
