using System;
using UnityEngine;

/// <summary>
/// Singleton manager that loads VSL functions from the resources.
/// </summary>
public class CVSLFunctionManager : CDralaviaManagerBase
{
	/// <summary>
	/// Root of the resource path: name "Foo" loads "Data/Functions/Foo".
	/// </summary>
	public static readonly string FunctionPrefix = "Data/Functions/";
	
	#region VARIABLES

	/// <summary>
	/// Set in OnAddManager and cleared in OnRemoveManager; Instance is null outside that span.
	/// </summary>
	private static CVSLFunctionManager s_Instance = null;

	#endregion !VARIABLES


	/*
	 **************************************************************************
	 *	CLASS PROPERTIES
	 **************************************************************************
	 */
	public static CVSLFunctionManager Instance { get { return s_Instance; } }


	/*
	 **************************************************************************
	 *	LIFECYCLE
	 **************************************************************************
	 */
	/// <summary>
	/// Virtual functions to be called by a derived class on addition / removal from parent
	/// </summary>
	protected override void OnAddManager()
	{
		base.OnAddManager();
		s_Instance = this;
	}
	

	/// <summary>
	/// Instantiates a functions from a prefab
	/// </summary>
	public static CVslBehaviour GetFunctionAssetByName(string name)
	{
		// Every call instantiates a new copy of the prefab, owned by the caller. A missing prefab,
		// a failed instantiation or a missing CVslBehaviour all throw.
		string path = FunctionPrefix + name;
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		
		GameObject obj = null;
		if (prefab == null)
		{
			throw new System.Exception("Failed to load " + path);
		}
		
		try
		{
			obj = GameObject.Instantiate(prefab);
		}
		catch (Exception ex)
		{
			throw new System.Exception("Exception during instantiate " + path, ex);
		}
		
		CVslBehaviour behaviour = obj.GetComponent<CVslBehaviour>();
		if (behaviour == null)
		{
			throw new System.Exception("Function has no behaviour: " + path);
		}
		
		return behaviour;
	}
	

	/// <summary>
	/// Virtual functions to be called by a derived class on addition / removal from parent
	/// </summary>
	protected override void OnRemoveManager()
	{
		base.OnRemoveManager();
		s_Instance = null;
	}

}
