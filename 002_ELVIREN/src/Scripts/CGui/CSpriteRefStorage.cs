/*
 * Keeps sprites under string ids for one GameObject and can put one onto its Image or
 * SpriteRenderer. Unity cannot serialize the dictionary, so OnBeforeSerialize copies it into two
 * parallel lists, and OnAfterDeserialize rebuilds it from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class CSpriteRefStorage : MonoBehaviour, ISerializationCallbackReceiver
{	
	public Dictionary<string, Sprite> Sprites
	{
		get{ return m_Sprites; }
	}
	
	/// <summary>
	/// Parallel to m_SpriteValues, index for index, and refilled on each serialization.
	/// </summary>
	[SerializeField]
	private List<string> m_SpriteKeys = new List<string>();
	
	[SerializeField]
	private List<Sprite> m_SpriteValues = new List<Sprite>();
	
	private Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>(16);	
	
	public Sprite GetSprite(string _SpriteId)
	{
		Sprite sprite = null;
		// Unknown ids give null.
		m_Sprites.TryGetValue(_SpriteId, out sprite);
		
		if (sprite != null)
		{
			return sprite;
		}
		
		return null;
	}
	
	public void AddSprite(string _SpriteId, Sprite _Sprite)
	{
		Sprite sprite = null;
		// An existing id keeps its first sprite, and the new one is ignored.
		if (!m_Sprites.TryGetValue(_SpriteId, out sprite))
		{
			m_Sprites[_SpriteId] = _Sprite;
		}
		
	}
	
	public Sprite RemoveSprite(string _SpriteId)
	{
		Sprite sprite = null;
		// An id stored with a null sprite is left in place, and null is returned.
		if (m_Sprites.TryGetValue(_SpriteId, out sprite) && sprite != null)
		{
			m_Sprites.Remove(_SpriteId);
		}
		
		if (sprite != null)
		{
			return sprite;
		}
		
		return null;
	}
	
	/// <summary>
	/// Uses the sprite for this id on this GameObject's Image component.
	/// </summary>
	public void ChangeImage(string _SpriteId)
	{
		Sprite newSprite = GetSprite(_SpriteId);
		CDralaviaDebug.Assert(newSprite != null, "Sprite with id: '" + _SpriteId + "' not found!");
		
		Image image = GetComponent<Image>();
		CDralaviaDebug.Assert(image != null, "Image is missing");
		
		image.sprite = newSprite;
	}
	
	public void ChangeSprite(string _SpriteId)
	{
		Sprite newSprite = GetSprite(_SpriteId);
		CDralaviaDebug.Assert(newSprite != null, "Sprite with id: '" + _SpriteId + "' not found!");
		
		SpriteRenderer sprRenderer = GetComponent<SpriteRenderer>();
		CDralaviaDebug.Assert(sprRenderer != null, "Image is missing");
		
		sprRenderer.sprite = newSprite;
	}
	
	/* ISerializationCallbackReceiver */ 
	public void OnBeforeSerialize()
	{
		m_SpriteKeys.Clear();
		m_SpriteValues.Clear();
		
		foreach (KeyValuePair<string, Sprite> kvp in m_Sprites)
		{
			m_SpriteKeys.Add(kvp.Key);
			m_SpriteValues.Add(kvp.Value);
		}
	}
	
	public void OnAfterDeserialize()
	{
		m_Sprites.Clear();

		// Unequal list lengths throw here. A duplicate key would make Dictionary.Add throw in the
		// loop below.
		if (m_SpriteKeys.Count != m_SpriteValues.Count)
			throw new System.Exception(string.Format(
				"there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.",
				m_SpriteKeys.Count, m_SpriteValues.Count
			));

		for (int i = 0; i < m_SpriteKeys.Count; i++)
			m_Sprites.Add(m_SpriteKeys[i], m_SpriteValues[i]);
	}
}
