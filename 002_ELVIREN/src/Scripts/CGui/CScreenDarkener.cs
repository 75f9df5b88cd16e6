/*
 * Makes sure that at most one darkener graphic shows at a time: the one that sorts last in a
 * shared static list. Darkeners join the list in OnEnable and leave it in OnDisable. In every
 * LateUpdate each one sorts the list and turns its Graphic on only if it is the last entry and is
 * active, enabled and visibly scaled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CUGuiScreenDarkener : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance, and reordered by each instance's LateUpdate.
	/// </summary>
	static private List<CUGuiScreenDarkener> s_Darkeners = new List<CUGuiScreenDarkener>(8);
	
	private bool m_bDarkenerEnabled = false;
	private Graphic m_Graphics;
	public bool DarkenerEnabled
	{
		get
		{
			return m_bDarkenerEnabled;
		}
	}
	public bool RendererEnabled
	{
		get
		{
			return m_Graphics.enabled;
		}
	}
	public List<CUGuiScreenDarkener> Darkeners
	{
		get
		{
			return s_Darkeners;
		}
	}
	
	protected void Awake()
	{
		m_Graphics = GetComponent<Graphic>();			
		// Hidden until _PostUpdate picks this darkener.
		m_Graphics.enabled = false;
	}

	private void AddDarkener()
	{
		if (!s_Darkeners.Contains(this))
		{
			s_Darkeners.Add(this);
		}
	}

	private void RemoveDarkener()
	{
		if (s_Darkeners.Count > 0)
		{
			s_Darkeners.Remove(this);	
   		}
    }

	private void SortDarkeners()
	{
		CUnityUtils.InsertionSort<CUGuiScreenDarkener> (s_Darkeners, SortDarkeners);
	}
	
	protected void OnEnable()
	{
		m_bDarkenerEnabled = true;
		AddDarkener();
	}
	
	protected void OnDisable()
	{
		m_bDarkenerEnabled = false;
		RemoveDarkener();
	}
	
	/// <summary>
	/// Sorts null entries first, then disabled before enabled, then lower canvas sortingOrder
	/// first, and within the same order higher graphic depth first. The last entry is therefore the
	/// enabled darkener with the highest canvas order and the lowest depth. For example, canvases
	/// at order 10 and 20 leave the 20 darkener last.
	/// </summary>
	private static int SortDarkeners(CUGuiScreenDarkener _l,CUGuiScreenDarkener _r)
	{
		if( _l != null && _r == null)
		{
			return 1;
		}
		else if( _l == null && _r != null)
		{
			return -1;
		}
		else if(_l == null && _r == null)
		{
			return 0;
		}
	
		if (_l.m_bDarkenerEnabled && !_r.m_bDarkenerEnabled)
		{
			return 1;
		}
		else if (!_l.m_bDarkenerEnabled && _r.m_bDarkenerEnabled)
		{
			return -1;
		}
		
		Canvas canvasL = _l.GetCanvas();
		Canvas canvasR = _r.GetCanvas();

		if (canvasL.sortingOrder > canvasR.sortingOrder)
		{
			return 1;
		}
		else if (canvasL.sortingOrder < canvasR.sortingOrder)
		{
			return -1;
		}
		
		int depthL = _l.Depth;
		int depthR = _r.Depth;
		
		if (depthL < depthR)
		{
			return 1;
		}
		else if (depthL > depthR)
		{
			return -1;
		}
		
		return 0;
	}
	
	public Canvas GetCanvas()
	{
		return m_Graphics.canvas;
	}
	
	public int Depth
	{
		get
		{
			return m_Graphics.depth;
		}
	}
	
	private void LateUpdate()
	{		
		_PostUpdate();
	}
	
	private void _PostUpdate()
    {
    	// Only last enabled gui should enable its darkner
    	bool bDarken = false;
    	
    	SortDarkeners();
    	if (s_Darkeners.Count > 0)
    	{
			if(s_Darkeners[s_Darkeners.Count - 1] == this)
			{
				bDarken = true;
			}
			else
			{
				bDarken = false;
			}
    	}

		bool bShowByEnabling = false;
		// A lossy x scale of 0.01 or less counts as hidden, even when this darkener is the last
		// entry.
		if (bDarken && m_bDarkenerEnabled && enabled && gameObject.activeInHierarchy && transform.lossyScale.x > 0.01f)
		{
			bShowByEnabling = true;
		}
		
		if (bShowByEnabling)
		{
            m_Graphics.enabled = true;
		}	
		else
		{
			m_Graphics.enabled = false;
		}
    }
}
