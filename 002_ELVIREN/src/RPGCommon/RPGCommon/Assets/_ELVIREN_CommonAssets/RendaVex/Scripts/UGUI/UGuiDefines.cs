/*
 * Declares the contracts around uGUI events: a filter that decides whether an event type is
 * allowed for a given button and supplies debug text, a receiver handed the event type with its
 * Selectable, a flags enum that gives each EventTriggerType its own bit, and a store of sprites
 * keyed by string id.
 */
using System.Net.Mime;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public interface IUGuiButtonFilter
{
	#region UGuiCallbackFilter functions

	bool IsButtonEventAllowed(EventTriggerType _EventType, MonoBehaviour _Button);
	string GetButtonFilterDebugInfo();

	#endregion
}

public interface IUGuiCallbackReceiver
{
	void OnUGuiEvent(EventTriggerType _EventType, Selectable _Selectable);
}

/// <summary>
/// Each member shifts 1 left by the EventTriggerType's integer value, so a mask can hold any set of
/// event types: PointerDown (value 2) becomes 1 &lt;&lt; 2 = 0x4, and adding PointerClick (value 4)
/// gives 0x4 | 0x10 = 0x14; None is zero, the empty set.
/// </summary>
[Flags]
public enum EUGuiEvents
{
	None                        = 0,
	PointerEnter                = 1 << (int)EventTriggerType.PointerEnter,                                //0x1
	PointerExit                 = 1 << (int)EventTriggerType.PointerExit,                                //0x2
	PointerDown                 = 1 << (int)EventTriggerType.PointerDown,                                //0x4
	PointerUp                   = 1 << (int)EventTriggerType.PointerUp,                                //0x8
	PointerClick                = 1 << (int)EventTriggerType.PointerClick,                                //0x10
	Drag                        = 1 << (int)EventTriggerType.Drag,				                                //0x20
	Drop			            = 1 << (int)EventTriggerType.Drop,					                        //0x40
	Scroll                      = 1 << (int)EventTriggerType.Scroll,                                //0x80
	UpdateSelected		        = 1 << (int)EventTriggerType.UpdateSelected,		                        //0x100
	Select						= 1 << (int)EventTriggerType.Select,						                //0x200
	Deselect					= 1 << (int)EventTriggerType.Deselect,					                //0x400
	Move				        = 1 << (int)EventTriggerType.Move,				                        //0x800
	InitializePotentialDrag     = 1 << (int)EventTriggerType.InitializePotentialDrag,               //0x1000
	BeginDrag			        = 1 << (int)EventTriggerType.BeginDrag,			                        //0x2000
	EndDrag						= 1 << (int)EventTriggerType.EndDrag,						            //0x4000
	Submit						= 1 << (int)EventTriggerType.Submit,						                //0x8000
	/// <summary>
	/// Cancel holds the highest bit, 0x10000, so the mask needs 17 bits and fits in an int.
	/// </summary>
	Cancel				        = 1 << (int)EventTriggerType.Cancel,				                        //0x10000
}

public interface ISpriteRefStorage
{
	Sprite RemoveSprite(string _SpriteId);
	Sprite GetSprite(string _SpriteId);
	void AddSprite(string _SpriteId, Sprite _Sprite);
}
