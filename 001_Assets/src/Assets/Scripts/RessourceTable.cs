/*
 * Resource data in two forms: CResourceItemData is a resource with one fixed amount, and a
 * CResourceTable row holds an amount range plus an inclusion chance. Tables load from XML or JSON
 * and write back to both. GenerateResourceItems rolls each row's chance and range to produce
 * concrete items, and FromResourceItems turns items back into fixed-amount rows. Operator + merges
 * two tables by summing the ranges of matching resources, and operator * scales ranges with
 * flooring.
 */
using Dralavia.Xml;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using System;
using Dralavia.Utils;
using Game;
using static Game.CTypes;

/// <summary> A single resource type and amount. </summary>
public class CResourceItemData : IJsonParseable
{
	/// <summary> The resource type. </summary>
	public SResourceInfo	resource;
	/// <summary> The amount of the resource referenced by "type". </summary>
	public int				amount						= 1;

	/// <summary>
	/// Both properties read through to the resource info, so they always match it.
	/// </summary>
	public EResourceType	type						{ get { return resource.type; } }
	public int				subResourceType				{ get { return resource.subType; } }
	

	public CResourceItemData(SResourceInfo _resourceInfo, int _amount)
	{
		resource		= _resourceInfo;
		amount			= _amount;
	}

	public CResourceItemData(EResourceType _type, int _amount)
	{
		resource		= new SResourceInfo(_type);
		amount			= _amount;
	}

	public CResourceItemData (JSONNode _node)
	{
		FromJSON (_node);
	}

	public CResourceItemData ()
	{
	}

	/// <summary>
	/// The resource info writes its own fields into the node; the amount sits beside them under
	/// "a".
	/// </summary>
	public JSONNode ToJSON ()
	{
		JSONNode node = new JSONClass ();

		resource.ToJSON(node);
		node["a"].AsInt = amount;

		return node;
	}

	public void FromJSON (JSONNode _node)
	{
		FromJSON(_node, true);
	}

	public void FromJSON(JSONNode _node, bool _bComplete)
	{
		// Reads the same layout ToJSON writes: resource fields from the node itself and the amount
		// from "a".
		resource = SResourceInfo.FromJSON(_node);
		amount	 = _node["a"].AsInt;
	}

	public CResourceItemData Clone()
	{
		return new CResourceItemData(resource, amount);
	}

	public string GetInfoString ()
	{
		return string.Format ("{0} Amount: {1}", resource.ToString(), amount);
	}
}

public class CResourceTable
{
	/// <summary>
	/// Rows keep insertion order, which matters for JSONEquals and for the first-match lookups
	/// below.
	/// </summary>
	private List<CTableRow>							m_TableRows = new List<CTableRow>();

	public CResourceTable()
	{

	}

	public CResourceTable(XmlNode _Node)
	{
		FromXmlNode(_Node);
	}

	public CResourceTable (JSONNode _Node)
	{
		FromJSON (_Node);
	}

	#region SERIALIZATION

	private void FromXmlNode(XmlNode _Node)
	{
		// A null node leaves the table empty after a warning.
		if (_Node == null)
		{
			CDralaviaDebug.LogWarning("CResourceTable.FomXmlNode: XmlNode was null, resulting in empty resource table!");
			return;
		}

		// Each child of the element becomes one row.
		XmlNodeList tableEntryNodes = (_Node as XmlElement).ChildNodes;
		for(int i = 0; i < tableEntryNodes.Count; ++i)
		{
			AddRow(new CTableRow(tableEntryNodes[i]));
		}
	}

	/// <summary>
	/// Rows are written as "item" elements, so CTableRow.FromXmlNode later takes the path that
	/// reads the type from the "id" attribute.
	/// </summary>
	public void ToXmlNode(XmlNode parent)
	{
		foreach (CTableRow row in m_TableRows)
		{
			XmlElement tableEntry = new XmlElement(parent);
			tableEntry.Name = "item";
			row.ToXmlNode(tableEntry);
			parent.AddChild(tableEntry);
		}
	}

	public JSONNode ToJSON()
	{
		JSONArray node = new JSONArray ();

		foreach (CTableRow row in m_TableRows)
		{
			JSONNode rowNode = row.ToJSON ();
			node.Add (rowNode);
		}

		return node;
	}

	public void FromJSON(JSONNode _node)
	{
		// Clearing first makes loading replace the current rows rather than append to them.
		Reset ();
		JSONArray itemHolder = _node.AsArray;

		for(int i = 0; i < itemHolder.Count; ++i)
		{
			CTableRow item = new CTableRow(itemHolder[i]);
			AddRow(item);
		}
	}

	/// <summary>
	/// Rows are compared position by position, so the same rows in a different order count as
	/// unequal.
	/// </summary>
	public bool JSONEquals(CResourceTable _other)
	{
		if (_other.m_TableRows.Count != m_TableRows.Count)
		{
			return false;
		}

		for (int i = 0; i < m_TableRows.Count; ++i)
		{			
			if (!_other.m_TableRows[i].JSONEquals(m_TableRows[i]))
			{
				return false;
			}
		}

		return true;
	}
		
	#endregion

	/// <summary> Generates a new table filtered by a black list </summary>
	public CResourceTable FilteredByBlacklist (EResourceType[] _blackList)
	{
		// Kept rows are cloned, so edits to the result do not touch this table; an empty blacklist
		// copies every row.
		CResourceTable table = new CResourceTable();

		for (int i = 0; i < GetNumRows(); i++)
		{
			CTableRow row		= GetRow(i);

			bool bFilter		= false;
			for (int j = 0; j < _blackList.Length; j++)
			{
				if (row.type == _blackList[j])
				{
					bFilter		= true;
					break;
				}
			}

			if (!bFilter)
			{
				table.AddRow(row.Clone());
			}
		}
		
		return table;
	}
	
	/// <summary> Generates a new table filtered by a white list </summary>
	public CResourceTable FilteredByWhitelist(EResourceType[] _whiteList)
	{
		// An empty whitelist yields an empty table.
		CResourceTable table = new CResourceTable();

		for (int i = 0; i < GetNumRows(); i++)
		{
			CTableRow row = GetRow(i);

			bool bFilter = false;
			for (int j = 0; j < _whiteList.Length; j++)
			{
				if (row.type == _whiteList[j])
				{
					bFilter = true;
					break;
				}
			}

			if (bFilter)
			{
				table.AddRow(row.Clone());
			}
		}

		return table;
	}
		
	public int		GetNumRows()					{ return m_TableRows.Count; }
	public CTableRow		GetRow (int aIdx)		{ return m_TableRows[aIdx]; }

	public bool		HasRows()
	{
		return GetNumRows() > 0;
	}

	public void AddRow(CTableRow _row)
	{
		m_TableRows.Add(_row);
	}

	/// <summary>
	/// CTableRow does not override Equals, so this removes the first row that is the same instance.
	/// </summary>
	public void RemoveRow(CTableRow row)
	{
		m_TableRows.Remove(row);
	}

	public void RemoveRows(ICollection<CTableRow> rows)
	{
		foreach (CTableRow row in rows)
		{
			RemoveRow(row);
		}
	}

	/// <summary>
	/// Matches on type only and returns the first such row regardless of its sub type.
	/// </summary>
	public CTableRow GetRowByType(EResourceType _type)
	{
		for (int i = 0; i < m_TableRows.Count; i++)
		{
			CTableRow row = m_TableRows [i];
			if (row != null	&& row.type == _type)
			{
				return row;
			}
		}

		return null;
	}

	public CTableRow GetRowByType(SResourceInfo _info)
	{
		for (int i = 0; i < m_TableRows.Count; i++)
		{
			CTableRow row = m_TableRows [i];
			if (row != null	&& row.type == _info.type && row.subResourceType == _info.subType)
			{
				return row;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the range minimum of the first matching row, or 0 when none matches.
	/// </summary>
	public int GetRowValueByTypeOrNull(EResourceType _type)
	{
		for (int i = 0; i < m_TableRows.Count; i++)
		{
			CTableRow row = m_TableRows [i];
			if (row != null && row.type == _type)
			{
				return row.amount;
			}
		}

		return 0;
	}

	public int GetRowValueByTypeOrNull(SResourceInfo _info)
	{
		for (int i = 0; i < m_TableRows.Count; i++)
		{
			CTableRow row = m_TableRows[i];
			if (row != null && row.type == _info.type && row.subResourceType == _info.subType)
			{
				return row.amount;
			}
		}

		return 0;
	}
		
	public List<CResourceItemData> GenerateResourceItems ()
	{
		List<CResourceItemData> _ResourceItemDataList = new List<CResourceItemData> (m_TableRows.Count);
		for (int i = 0; i < m_TableRows.Count; i++)
		{
			CTableRow indRow = m_TableRows[i];

			// Chance roll: the row is skipped when its chance is below Random.value. For example,
			// chance 0.25 against a roll of 0.6 skips the row, while chance 1 is never skipped.
			if (indRow.chance < UnityEngine.Random.value) 
			{
				continue;
			}

			// The amount is drawn from the row's range, and rolls of zero add no item.
			int resourceAmount = indRow.amountRange.GetRandomValue ();
			if (resourceAmount == 0)
			{
				continue;
			}
			else
			{
				CResourceItemData resource = new CResourceItemData(indRow.resource, resourceAmount);
				_ResourceItemDataList.Add(resource);
			}
		}

		return _ResourceItemDataList;
	}

	/// <summary>
	/// Generated rows have min equal to max and chance 1, so the resulting table no longer carries
	/// any randomness.
	/// </summary>
	public CResourceTable GenerateResourceTable ()
	{
		List<CResourceItemData> _ResourceItemDataList = GenerateResourceItems ();

		CResourceTable table = new CResourceTable();

		if(_ResourceItemDataList.Count > 0)
		{
			table.FromResourceItems(_ResourceItemDataList);
		}

		return table;
	}

	public void FromResourceItems(List<CResourceItemData> _ResourceList)
	{
		// Existing rows are cleared first; a null list leaves the table empty.
		m_TableRows.Clear();

		if (_ResourceList == null)
		{
			return;
		}

		for(int i = 0;i < _ResourceList.Count;i++)
		{
			// Each item becomes a row whose range is exactly its amount, with the default chance
			// of 1.
			CTableRow row = new CTableRow(_ResourceList[i].resource, _ResourceList[i].amount);
			m_TableRows.Add(row);
		}
	}

	public CResourceTable Clone()
	{
		CResourceTable clone = new CResourceTable();

		for (int i = 0; i < GetNumRows(); ++i)
		{
			clone.AddRow(GetRow(i).Clone());
		}

		return clone;
	}

	/// <summary>
	/// Keeps only rows whose type appears in the filter, cloned; this behaves like
	/// FilteredByWhitelist.
	/// </summary>
	public CResourceTable Clone(EResourceType[] _IncludeFilter)
	{
		CResourceTable clone = new CResourceTable();

		for (int i = 0; i < GetNumRows(); ++i)
		{
			CTableRow rowToFind = GetRow (i);

			for (int j = 0; j < _IncludeFilter.Length; ++j)
			{
				if (rowToFind.type == _IncludeFilter [j])
				{
					clone.AddRow (rowToFind.Clone ());
					break;
				}
			}
		}

		return clone;
	}

	internal void Reset ()
	{
		m_TableRows.Clear ();
	}

	public override string ToString ()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder ("CResourceTable:\n");
		int rowCount = GetNumRows ();

		for (int i = 0; i < rowCount; ++i)
		{
			CTableRow rowToPrint = GetRow (i);
			stringBuilder.Append (rowToPrint.ToString ());
			stringBuilder.AppendLine ();
		}

		return stringBuilder.ToString ();
	}







	public static CResourceTable operator +(CResourceTable _L, CResourceTable _R)
	{
		// The left table is cloned, so neither operand changes.
		CResourceTable combined = _L.Clone ();

		for (int i = 0; i < _R.GetNumRows (); ++i)
		{
			CResourceTable.CTableRow refRow = _R.GetRow (i);
			// Matching uses type and sub type together.
			CResourceTable.CTableRow mergeRow = combined.GetRowByType (refRow.resource);

			if (mergeRow != null)
			{
				// Minimums and maximums are summed separately, and the left row's chance is kept.
				// For example, wood 1-3 plus wood 2-2 gives wood 3-5.
				mergeRow.amountRange = new IntRange (mergeRow.amountRange.min + refRow.amountRange.min, mergeRow.amountRange.maxInclusive + refRow.amountRange.maxInclusive);
			}
			else
			{
				// An unmatched right row is appended as a clone, so a later right row of the same
				// resource merges into that appended copy.
				combined.AddRow (refRow.Clone());
			}
		}

		return combined;
	}


	public static CResourceTable operator *(CResourceTable _L, float _factor)
	{
		CResourceTable table = new CResourceTable();

		for (int i = 0; i < _L.GetNumRows(); i++)
		{
			CResourceTable.CTableRow row = _L.GetRow(i).Clone();
			// Each bound is floored on its own. For example, 3-5 times 0.5 gives 1-2, and -3 times
			// 0.5 floors to -2. Chance carries over through Clone.
			row.amountRange = new IntRange (Mathf.FloorToInt (row.amountRange.min * _factor), Mathf.FloorToInt (row.amountRange.maxInclusive * _factor));
			table.AddRow(row);
		}
		return table;
	}

	/// <summary>
	/// Returns the range minimum of the first row of that type, ignoring sub type. It gives -1 for
	/// a null table or a missing type, unlike GetRowValueByTypeOrNull, which gives 0.
	/// </summary>
	public static int GetResourceValue(CResourceTable _resources, EResourceType _type)
	{
		if (_resources != null)
		{
			for (int i = 0; i < _resources.GetNumRows (); ++i)
			{
				CResourceTable.CTableRow row = _resources.GetRow (i);

				if (row.type == _type)
				{
					return row.amount;
				}
			}
		}

		return -1;
	}

	// -------------------------------------------------------------------------------------------------------------
	// CTableRow
	// -------------------------------------------------------------------------------------------------------------

	public class CTableRow
	{
		public SResourceInfo	resource;

		public EResourceType	type				{ get { return resource.type; } }
		public int				subResourceType		{ get { return resource.subType; } }
		public EUnlockIcon		unlockIcon			{ get { return resource.unlockIcon; } }

		/// <summary>
		/// A zero range and chance 1 are the defaults, and FromXmlNode keeps them when an attribute
		/// is absent.
		/// </summary>
		public IntRange			amountRange			= IntRange.ZERO;
		public float			chance				= 1f;




		public CTableRow(XmlNode _Node)
		{
			FromXmlNode(_Node);
		}

		public CTableRow(JSONNode _Node)
		{
			FromJSON(_Node);
		}

		public CTableRow(SResourceInfo _resource)
		{
			resource = _resource;
		}

		public CTableRow(SResourceInfo _resource, int _amount)
		{
			resource = _resource;
			amount = _amount;
		}

		public CTableRow(EResourceType _type, int _amount)
		{
			resource = new SResourceInfo (_type);
			amount = _amount;
		}

		public CTableRow(EResourceType _type, IntRange _amountRange)
		{
			resource = new SResourceInfo (_type);
			amountRange = _amountRange;
		}

		/// <summary>
		/// Reading gives only the range minimum, and writing collapses the range. For example,
		/// range 2-5 reads as 2, and setting 4 makes the range 4-4.
		/// </summary>
		public int amount
		{
			get { return amountRange.min; }
			set { amountRange = new IntRange(value, value); }
		}

		public CTableRow Clone()
		{
			return new CTableRow (resource)
			{
				amountRange = amountRange,
				chance = chance
			};
		}
		
		#region SERIALIZATION
		
		private void FromXmlNode(XmlNode _Node)
		{
			XmlElement el = _Node as XmlElement;
			EResourceType resourceType;

			// Elements named "item" carry the type in their "id" attribute; any other element name
			// is itself parsed as the type.
			if (el.Name == "item")
			{
				resourceType = CTypes.ParseResourceType (el.GetAttributeSafe ("id"));
			} 
			else
			{
				resourceType = CTypes.ParseResourceType (el.Name);
			}

			// -1 marks "no sub type", and ToXmlNode leaves out the "sub" attribute for that value.
			int resourceSubType = -1;
			if (el.HasAttribute ("sub"))
			{
				XmlHelper.ParseInt (el, "sub", out resourceSubType);
			}

			// The unlock icon defaults to QUEST and is read from "ico" only for resource types
			// that require one.
			resource = new SResourceInfo(resourceType, resourceSubType, EUnlockIcon.QUEST);
			if (el.HasAttribute ("ico") && SResourceInfo.RequiresUnlockIconType(resourceType))
			{
				EUnlockIcon unlockIcon = EUnlockIcon.QUEST;
				XmlHelper.ParseEnum(el, "ico", out unlockIcon);

				// Values that parse but are not defined in the enum fall back to NONE.
				if (!Enum.IsDefined (typeof(EUnlockIcon), unlockIcon))
				{
					unlockIcon = EUnlockIcon.NONE;
				}

				resource = new SResourceInfo(resourceType, resourceSubType, unlockIcon);
			}

			if (el.HasAttribute ("amount"))
			{
				amountRange = IntRange.Parse (el.GetAttributeSafe ("amount"));
			}

			if (el.HasAttribute ("chance"))
			{
				XmlHelper.ParseFloat(_Node, "chance", out chance);
			}
		}

		/// <summary>
		/// The id, amount and chance attributes are always written; "sub" and "ico" are added under
		/// the same conditions FromXmlNode checks when reading them.
		/// </summary>
		public void ToXmlNode(XmlNode node)
		{
			XmlAttribute attribute = new XmlAttribute(node);
			attribute.Name = "id";
			attribute.InnerText = resource.type.ToString();
			node.AddAttribute(attribute);

			attribute = new XmlAttribute(node);
			attribute.Name = "amount";
			attribute.InnerText = amountRange.ToParseableString();
			node.AddAttribute(attribute);

			attribute = new XmlAttribute(node);
			attribute.Name = "chance";
			attribute.InnerText = chance.ToString();
			node.AddAttribute(attribute);

			if (resource.subType != -1)
			{
				attribute = new XmlAttribute (node);
				attribute.Name = "sub";
				attribute.InnerText = resource.subType.ToString ();
				node.AddAttribute (attribute);
			}

			if (SResourceInfo.RequiresUnlockIconType (resource.type))
			{
				attribute = new XmlAttribute (node);
				attribute.Name = "ico";
				attribute.InnerText = resource.unlockIcon.ToString ();
				node.AddAttribute (attribute);
			}
		}

		public JSONNode ToJSON ()
		{
			JSONNode node = new JSONClass ();

			resource.ToJSON(node);
			// Amount and chance are stored as strings, and FromJSON reads them back with
			// IntRange.Parse and CNumberParser.
			node ["amount"] = amountRange.ToParseableString();
			node ["chance"] = chance.ToString();

			return node;
		}

		public void FromJSON (JSONNode _node)
		{
			resource = SResourceInfo.FromJSON(_node);
			amountRange			= IntRange.Parse (_node ["amount"]);
			CNumberParser.TryParse (_node ["chance"], out chance);
		}

		/// <summary>
		/// Compares range, chance with exact float equality, and resource info.
		/// </summary>
		public bool JSONEquals (CResourceTable.CTableRow _other)
		{
			if (!_other.amountRange.Equals(amountRange))
			{
				return false;
			}
			if (_other.chance != chance)
			{
				return false;
			}

			if (!_other.resource.Equals(resource))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The chance is left out, so rows that differ only in chance print the same.
		/// </summary>
		public override string ToString ()
		{
			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder ("CResourceRow: ");
			strBuilder.Append (resource.ToString ());
			strBuilder.Append (" : ");
			strBuilder.Append (amountRange.ToParseableString ());
			return strBuilder.ToString ();
		}

		#endregion
	}
}
