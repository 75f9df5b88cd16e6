/*
 * Holds two editor-set asset paths, one for audio prefabs and one for random containers, and turns
 * each into a path relative to a Resources folder on first read, caching the result. A cache is
 * refilled only while it still holds the empty string, so setting a raw path after the first read
 * leaves the runtime path unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class CAudioManagerSettings : MonoBehaviour
{
    [SerializeField]
    private string m_PrefabPath;

    [SerializeField]
    private string m_RandomContainerPath;

    public string PrefabPath
    {
        get
        {
            return m_PrefabPath;
        }
        set
        {
            m_PrefabPath = value;
        }
    }

	public string RandomContainerPath
	{
		get
		{
			return m_RandomContainerPath;
		}
		set
		{
			m_RandomContainerPath = value;
		}
	}

    private string m_RuntimePrefabPath = string.Empty;
    public string RuntimePrefabPath
    {
        get
        {
            // create runtime path if not already done
            if( m_RuntimePrefabPath == string.Empty )
                m_RuntimePrefabPath = CreateRuntimePath( m_PrefabPath );
                
            return m_RuntimePrefabPath;
        }
    }

	private string m_RuntimeContainerPath = string.Empty;
	public string RuntimeRandomContainerPath
	{
		get
		{
			// create runtime path if not already done
			if( m_RuntimeContainerPath == string.Empty )
				m_RuntimeContainerPath = CreateRuntimePath( m_RandomContainerPath );
			
			return m_RuntimeContainerPath;
		}
	}
    
    /// <summary>
    /// Cuts everything up to and including the first "Resources/", e.g.
    /// "Assets/Resources/Audio/Prefabs" becomes "Audio/Prefabs"; a path without that folder comes
    /// back unchanged.
    /// </summary>
    private string CreateRuntimePath( string _RawPath )
    {
        // get path starting after "Resources/"
        string l_FilePath;
        int l_FileStart = _RawPath.IndexOf( "Resources/" );
        if( l_FileStart >= 0 )
            l_FilePath = _RawPath.Remove( 0, l_FileStart + "Resources/".Length );
        else
            l_FilePath = _RawPath;
            
        return l_FilePath;
    }
}
