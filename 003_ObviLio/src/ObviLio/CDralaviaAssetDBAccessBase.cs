/*
 * Default asset-database access whose methods return an empty string, false or null, or do
 * nothing. CDralaviaDllHelper creates a subclass named CDralaviaAssetDBAccess by reflection, holds
 * it as this type and calls these virtuals on it.
 */
using System;
using UnityEngine;

public class CDralaviaAssetDBAccessBase
{
	public virtual string GUIDToAssetPath(string aGUID)
	{
		return string.Empty;
	}

	public virtual string GetAssetPath(UnityEngine.Object aObject)
	{
		return string.Empty;
	}

	public virtual string AssetPathToGUID(string aAssetPath)
	{
		return string.Empty;
	}

	public virtual void AssetDataBaseRefresh()
	{
	}

	public virtual string GenerateUniqueAssetPath(string _s)
	{
		return string.Empty;
	}

	public virtual bool DeleteAsset(string _Asset)
	{
		return false;
	}

	public virtual GameObject FindValidUploadPrefabInstanceRoot(GameObject _go)
	{
		return null;
	}

	public virtual UnityEngine.Object GetPrefabParent(GameObject _go)
	{
		return null;
	}

	/// <summary>
	/// _Options receives the int value of CDralaviaDllHelper.ReplacePrefabOptions.
	/// </summary>
	public virtual GameObject ReplacePrefab(GameObject _go0, UnityEngine.Object _TargetPrefab, int _Options)
	{
		return null;
	}

	public virtual void CreateAsset(UnityEngine.Object _asset, string _path)
	{
	}

	public virtual void SetDirty(UnityEngine.Object _Object)
	{
	}

	public virtual void SetPause(bool _bPause)
	{
	}

	public virtual UnityEngine.Object LoadAssetAtPath(string path, Type t)
	{
		return null;
	}

	public virtual string GetEditorPrefsString(string key, string def)
	{
		// Returns an empty string and ignores def.
		return "";
	}

	public virtual UnityEngine.Object InstantiatePrefab(UnityEngine.Object target)
	{
		return null;
	}
}
