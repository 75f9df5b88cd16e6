/*
 * Reaches editor-only asset functions from code that cannot reference that assembly directly.
 * GetAssembly scans the loaded assemblies for one whose name contains a fixed fragment and caches
 * it. Each forwarding method then creates a new CDralaviaAssetDBAccess instance from it by name,
 * casts it to CDralaviaAssetDBAccessBase and calls the matching method. When the assembly is
 * absent, or the type is missing or not that subclass, each method returns null, an empty string
 * or false, or does nothing.
 */
using System;
using System.Reflection;
using UnityEngine;

public class CDralaviaDllHelper:CSingleton<CDralaviaDllHelper>
{
    /// <summary>
    /// Cast to int and passed on to CDralaviaAssetDBAccessBase.ReplacePrefab.
    /// </summary>
    public enum ReplacePrefabOptions
    {
        Default = 0,
        ConnectToPrefab = 1,
        ReplaceNameBased = 2
    }

    /// <summary>
    /// Cache set on first successful search; while it stays null, every call scans the assemblies
    /// again.
    /// </summary>
    Assembly m_Dll;

    public Assembly GetAssembly()
    {
        if (m_Dll== null)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var _d in assemblies)
            {
                // Matches a substring of the assembly's full display name; the first match in load
                // order wins.
                if (_d.ToString().Contains("ELVIREN_CommonUnityEditor"))
                {
                    m_Dll = _d;
                    break;
                }
            }
        }

        return m_Dll;
    }


    public string GUIDToAssetPath(string aGUID)
    {
        Assembly _Ass = GetAssembly();

        if (_Ass != null)
        {
            // CreateInstance looks up the type by its plain name and calls the default
            // constructor, returning null if none is found; the as cast gives null if it is not
            // the base type. A new instance is made for every call, so nothing is kept between
            // calls.
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.GUIDToAssetPath(aGUID);
            }
        }
        // Returns null on failure, while the base class default returns an empty string.
        return null;
    }

    public string GetAssetPath(UnityEngine.Object aObject)
    {


        Assembly _Ass = GetAssembly();

        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.GetAssetPath(aObject);
            }
        }
        return null;
    }

    public string AssetPathToGUID(string aAssetPath)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.AssetPathToGUID(aAssetPath);
            }
        }
        return null;
    }

    public void AssetDatabaseRefresh()
    {
        Assembly _Ass = GetAssembly();

        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                _Access.AssetDataBaseRefresh();
            }
        }
    }

    public string GenerateUniqueAssetPath(string _s)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.GenerateUniqueAssetPath(_s);
            }
        }
        // Unlike the other string forwards, this one returns string.Empty on failure.
        return string.Empty;
    }


    /// <summary>
    /// Virtual, unlike most forwards here, so a subclass of this helper can replace it.
    /// </summary>
    public virtual bool DeleteAsset(string _Asset)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.DeleteAsset(_Asset);
            }
        }
        return false;
    }

    public virtual GameObject FindValidUploadPrefabInstanceRoot(GameObject _go)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.FindValidUploadPrefabInstanceRoot(_go);
            }
        }
        return null;
    }

    public virtual UnityEngine.Object GetPrefabParent(GameObject _go)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.GetPrefabParent(_go);
            }
        }
        return null;
    }

    public virtual GameObject ReplacePrefab(GameObject _go0, UnityEngine.Object _TargetPrefab, ReplacePrefabOptions _Options)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                // The enum is passed as its int value: Default 0, ConnectToPrefab 1,
                // ReplaceNameBased 2.
                return _Access.ReplacePrefab(_go0, _TargetPrefab, (int)_Options);
            }
        }
        return null;
    }

    public void CreateAsset(UnityEngine.Object _Asset, string _Path)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                _Access.CreateAsset(_Asset, _Path);
            }
        }
    }

    /// <summary>
    /// Forwards to SetDirty on the access object.
    /// </summary>
    public void EditorUtilitySetDirty(UnityEngine.Object _Object)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                _Access.SetDirty(_Object);
            }
        }
    }

    /// <summary>
    /// Forwards to SetPause on the access object.
    /// </summary>
    public void EditorApplicationSetPause(bool _bPause)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                _Access.SetPause(_bPause);
            }
        }
    }

    public UnityEngine.Object LoadAssetAtPath(string path, Type t)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.LoadAssetAtPath(path, t);
            }
        }
        return null;
    }

    public string GetEditorPrefsString(string key, string def)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.GetEditorPrefsString(key, def);
            }
        }
        // Returns null on failure, not the def value.
        return null;
    }

    public UnityEngine.Object InstantiatePrefab(UnityEngine.Object target)
    {
        Assembly _Ass = GetAssembly();
        if (_Ass != null)
        {
            CDralaviaAssetDBAccessBase _Access = _Ass.CreateInstance("CDralaviaAssetDBAccess") as CDralaviaAssetDBAccessBase;
            if (_Access != null)
            {
                return _Access.InstantiatePrefab(target);
            }
        }
        return null;
    }
}
