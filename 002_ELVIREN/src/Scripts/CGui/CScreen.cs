/*
 * Attaches a uGUI screen to a matching CLogicUGui from CLogicManager when it starts, then gives
 * its Selectable controls EventTrigger entries that call OnUGuiEvent. Start picks the logic.
 * RegisterToLogic sets canvas sorting orders from the logic's stack position and adds the screen
 * to that logic. AddTriggerEvents turns the m_EventFlags bits into trigger entries.
 * m_bIsRegistered stops Start from registering a second time, and WorldToCanvas maps world points
 * into the canvas's centred coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode] 
public class CUGuiScreen : CUGuiCallbackReceiver
{
	/// <summary>
	/// Bitmask in which every set bit becomes one EventTrigger entry, with the bit's index used as
	/// the EventTriggerType.
	/// </summary>
	[SerializeField]
	private EUGuiEvents m_EventFlags = EUGuiEvents.PointerClick | EUGuiEvents.Submit;
	
	/// <summary>
	/// Must not be empty. The value "#NONE#" keeps the screen from registering with any logic.
	/// </summary>
	[SerializeField]
	private string m_SceneName;
	
	[SerializeField]
	private bool m_AutoSortOrdered = true;
	
	/// <summary>
	/// Added to ten times the logic's stack position to give the sorting order that RegisterToLogic
	/// applies.
	/// </summary>
	[SerializeField]
	private int m_AutoSortOffset;
	private int m_AutoSortOrder;
	
	[SerializeField]
	private float m_SmallScreenAdjustFactor = 1.0f;

	private RectTransform m_CanvasRect = null;
	private Canvas m_Canvas = null;	
	
	private bool m_bIsRegistered = false;
	
	private CLogicUGui m_ParentLogic;

	
	/*
	 *
	 * @see http://docs.unity3d.com/ScriptReference/MonoBehaviour.html
	 */
	private void Awake() 
	{
	}
	
	/*
	 *
	 * @see http://docs.unity3d.com/ScriptReference/MonoBehaviour.html
	 */
	private void Start() 
	{
		CDralaviaDebug.Assert(!string.IsNullOrEmpty(m_SceneName), "SceneName must have been set!");
				
		m_Canvas = GetComponent<Canvas>(); 		
		if (!m_bIsRegistered)
		{		
			CLogicManager logicManager = CLogicManager.Instance;
			if (logicManager != null)
			{
				if (m_SceneName != "#NONE#")
				{
					CLogicUGui logic = null;
					// Prefers the first logic for this scene whose screen list has no screen with
					// the same scene name. If every such logic already has one,
					// GetLogicBySceneName picks the logic instead.
					foreach (CLogicUGui _GuiLogic in logicManager.GetLogics<CLogicUGui>())
					{					
						if (_GuiLogic.Scene == m_SceneName)
						{
							bool bSceneFound = false;
							foreach(CUGuiScreen screen in _GuiLogic.GuiScreens)
							{
								if (screen.m_SceneName == m_SceneName)
								{
									bSceneFound = true;
								}
							}
							
							if (!bSceneFound)
							{
									logic = _GuiLogic;
									break;
							}
						}
					}
					
					if(logic == null)
					{
						logic = logicManager.GetLogicBySceneName<CLogicUGui>(m_SceneName);
					}
									
					if (logic != null)
					{
						RegisterToLogic(logic);
						CUnityUtils.ForEachComponent<Selectable>(gameObject, SetupCallbackReceiver);
					}
					else
					{						
						// With ExecuteInEditMode, Start also runs in the editor outside play mode,
						// and the error is skipped there.
						if(!CDralaviaAppInfo.IsInEditor() || Application.isPlaying)
						{
							CDralaviaDebug.LogError("Scene " + m_SceneName + " not found.");
						}						
					}
				}
			}
		}
	}
	
	public void RegisterToLogic(CLogicUGui _guiLogic)
	{
		if (m_AutoSortOrdered)
		{
			// For example, stack position 3 with offset 2 gives sorting order 32, so screens of
			// logics higher on the stack draw above lower ones.
			int pos = CLogicManager.Instance.GetLogicStackPosition(_guiLogic);
			m_AutoSortOrder = pos * 10 + m_AutoSortOffset;
			// Find canvases that belong to this screen and apply order:
			CUnityUtils.ForEachComponent<Canvas>(gameObject, ApplySortOrder);
		}
		
		_guiLogic.AddScreen(this);
		GuiCallbackReceiver = _guiLogic;
		// The screen is added and the receiver set before the flag is raised, so the logic sees a
		// complete screen.
		_guiLogic.m_bScreenInit = true;
		
		m_bIsRegistered = true;
	}
	
	public void UnregisterFromLogic()
	{
		// Clears the back references and the flag, so RegisterToLogic can be run again later.
		m_ParentLogic = null;
		GuiCallbackReceiver = null;
		
		m_bIsRegistered = false;
	}
	
	private void ApplySortOrder(Canvas _Canvas)
	{
		_Canvas.sortingOrder = m_AutoSortOrder;
	}
	
	public Vector2 WorldToCanvas(Vector3 _WorldPos, Camera _Cam)
	{
		// Viewport coordinates run from 0 to 1, and the result is shifted so that the canvas
		// centre is the origin. On a 1920x1080 canvas, viewport (0.75, 0.5) gives (480, 0).
		Vector3 screenCoord = _Cam.WorldToViewportPoint(_WorldPos);
		if(m_CanvasRect == null)
		{
			// Cached on first use and read from m_Canvas, which Start sets, so this needs Start to
			// have run.
			m_CanvasRect = m_Canvas.GetComponent<RectTransform>();
		}
		return new Vector2(screenCoord.x * m_CanvasRect.sizeDelta.x - (m_CanvasRect.sizeDelta.x  * 0.5f),
			screenCoord.y * m_CanvasRect.sizeDelta.y - (m_CanvasRect.sizeDelta.y  * 0.5f));
	}	
	
	
	public void SetupCallbackReceiver(Selectable _Selectable)
	{		
		AddTriggerEvents(_Selectable, m_EventFlags);
	}
	
	public void AddTriggerEvents(Selectable _Selectable, EUGuiEvents _EventFlags)
	{
		// Each call appends new entries without checking the ones the EventTrigger already holds.
		if (_EventFlags != EUGuiEvents.None)
		{				
			EventTrigger eventTrigger = _Selectable.gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null)
			{
				eventTrigger = _Selectable.gameObject.AddComponent<EventTrigger>();
			}		
			
			CDralaviaDebug.Assert(eventTrigger != null);
						
			int nTriggers = System.Enum.GetNames(typeof(EventTriggerType)).Length;
			for(int i = 0; i <= nTriggers; i++)
			{			
				int mask = 1 << i;
				
				// For example, a set bit 4 (mask 16) adds an entry whose eventID is
				// EventTriggerType value 4.
				if ((_EventFlags & (EUGuiEvents)mask) != EUGuiEvents.None)
				{					
					EventTrigger.Entry entry = new EventTrigger.Entry();
					entry.eventID = (EventTriggerType)i;
					entry.callback.AddListener((eventData) => { OnUGuiEvent(entry.eventID, _Selectable); });
					
					if (eventTrigger.triggers == null)
					{
						eventTrigger.triggers = new List<EventTrigger.Entry>();
					}
					
					eventTrigger.triggers.Add(entry);
				}
			}			
		}
	}
	
	public void OnEnd()
	{
	}
	
	public void OnDisable()
	{
	}
	
	/*
	 * Properties
	 * 
	 */
	public Canvas Canvas
	{
		get
		{
			return m_Canvas;
		}
	}
	
	public CLogicUGui ParentLogic
	{
		get
		{
			return m_ParentLogic;
		}
		
		set
		{
			m_ParentLogic = value;
		}
	}
	
	public string SceneName
	{
		get
		{
			return m_SceneName;
		}
		
		set
		{
			m_SceneName = value;			
		}
	}

	public EUGuiEvents EventFlags
	{
		get
		{
			return m_EventFlags;
		}
		
		set
		{
			m_EventFlags = value;			
		}
	}
	
	public bool AutoSortOrdered
	{
		get
		{
			return m_AutoSortOrdered;
		}
		
		set
		{
			m_AutoSortOrdered = value;			
		}
	}
	
	public int AutoSortOffset
	{
		get
		{
			return m_AutoSortOffset;
		}
		
		set
		{
			m_AutoSortOffset = value;			
		}
	}
	
	
	public float SmallScreenAdjustFactor
	{
		get
		{
			return m_SmallScreenAdjustFactor;
		}
		set
		{
			m_SmallScreenAdjustFactor = value;
		}
	}
	
	public static CUGuiScreen GetScreen(Transform _Transform)
	{
		if (_Transform != null)
		{
			// Returns the nearest CUGuiScreen on this object or its parents, and null when none is
			// found or the transform is null.
			return _Transform.gameObject.GetComponentInParent<CUGuiScreen>();
		}
		
		return null;
	}
}
