/*
 * Parameter object passed to a logic's OnParams when its add command runs.
 */
using UnityEngine;

public class CLogicParams
{
    public string m_Identifier = null;
}
