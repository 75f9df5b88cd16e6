/*
 * Quest function node. Its container is a new CCylanoNodeContainer that points back to it, and
 * function assets are looked up by name through CVSLFunctionManager.
 */
using UnityEngine;

using Dralavia.VSL;
using Game.VSL;

[VSLNode("Function", "Functions/")]
public class CQuestFunctionNode : CFunctionNode
{
	public override CVSLNodeContainer GetNodeContainer()
	{
		return new CCylanoNodeContainer() { ParentFunction = this };
	}

	public override CVslBehaviour GetFunctionAssetByName(string name)
	{
		return CVSLFunctionManager.GetFunctionAssetByName(name);
	}
}
