/*
 * Declares an interface reporting an integer mesh combiner group.
 */
using System.Security.Policy;
using UnityEngine;

public interface IMeshCombinerParams
{
	int GetCombinerGroup();
}
