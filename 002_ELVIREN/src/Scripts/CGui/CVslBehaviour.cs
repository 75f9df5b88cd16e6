/*
 * Holds the XML asset of a VSL function together with reference-counted sprites under string ids.
 * AddSprite and RemoveSprite change the counts and then copy the dictionary into two parallel
 * lists that Unity serializes. OnBeforeSerialize does nothing, so the lists are only as current as
 * the last UpdateSerializedSpriteLists call. OnAfterDeserialize rebuilds the dictionary from the
 * lists.
 */
using Dralavia;
using Dralavia.VSL;
using Dralavia.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Container class for a VSL function.
/// </summary>
public class CVslBehaviour : MonoBehaviour, ISerializationCallbackReceiver , ISpriteRefStorage
{
	/// <summary>
	/// Index-matched with m_SpriteValues, and refreshed only by UpdateSerializedSpriteLists.
	/// </summary>
	[SerializeField]
	private List<string> m_SpriteKeys = new List<string>();
	
	[SerializeField]
	private List<CRefCountedSprite> m_SpriteValues = new List<CRefCountedSprite>();
	
	private Dictionary<string, CRefCountedSprite> m_Sprites = new Dictionary<string, CRefCountedSprite>(16);
	
	
	/// <summary>
	/// The XML asset of the function.
	/// </summary>
	[SerializeField]
	private TextAsset m_XMLPath;
	public TextAsset XMLAsset { get { return m_XMLPath; } set { m_XMLPath = value; } }

	public Dictionary<string, CRefCountedSprite> Sprites
	{
		get{ return m_Sprites; }
		// Replacing the dictionary does not touch the serialized lists, so calling
		// UpdateSerializedSpriteLists afterwards keeps them matched.
		set{ m_Sprites = value; }
	}
	
	public Sprite GetSprite(string _SpriteId)
	{
		CRefCountedSprite refSprite = null;
		m_Sprites.TryGetValue(_SpriteId, out refSprite);
		
		if (refSprite != null)
		{
			return refSprite.Sprite;
		}
		
		return null;
	}
	
	public void AddSprite(string _SpriteId, Sprite _Sprite)
	{
		CRefCountedSprite refSprite = null;
		if (m_Sprites.TryGetValue(_SpriteId, out refSprite))
		{
			// Adding an existing id raises its count and keeps the first sprite, so each AddSprite
			// calls for a RemoveSprite to balance it.
			refSprite.IncRefCount();
		}
		else
		{
			m_Sprites[_SpriteId] = new CRefCountedSprite(_Sprite);
		}
		
		UpdateSerializedSpriteLists();
	}
	
	public Sprite RemoveSprite(string _SpriteId)
	{
		CRefCountedSprite refSprite = null;
		if (m_Sprites.TryGetValue(_SpriteId, out refSprite) && refSprite != null)
		{
			// The entry is dropped only when DecRefCount returns true. The sprite is still
			// returned either way.
			if (refSprite.DecRefCount())
			{
				m_Sprites.Remove(_SpriteId);
			}
		}
		
		UpdateSerializedSpriteLists();
		
		if (refSprite != null)
		{
			return refSprite.Sprite;
		}
		
		return null;
	}	
	
	public void UpdateSerializedSpriteLists()
	{
		m_SpriteKeys.Clear();
		m_SpriteValues.Clear();
		
		foreach (KeyValuePair<string, CRefCountedSprite> kvp in m_Sprites)
		{
			m_SpriteKeys.Add(kvp.Key);
			m_SpriteValues.Add(kvp.Value);
		}
	}
	
	public void ClearSerializedSpriteLists()
	{
		m_SpriteKeys.Clear();
		m_SpriteValues.Clear();
	}
	
	public void OnBeforeSerialize()
    {
    }
    
    public void OnAfterDeserialize()
	{
		m_Sprites.Clear();

		// Mismatched list lengths abort loading with an exception, and a repeated key makes
		// Dictionary.Add throw.
		if (m_SpriteKeys.Count != m_SpriteValues.Count)
		{
			throw new System.Exception(string.Format(
				"there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.",
				m_SpriteKeys.Count, m_SpriteValues.Count));
		}
		
		for (int i = 0; i < m_SpriteKeys.Count; ++i)
		{
			m_Sprites.Add(m_SpriteKeys[i], m_SpriteValues[i]);
		}
	}
}
