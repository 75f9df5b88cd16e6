/*
 * Drives a small GUI logic through the uGUI framework. Its scene is built from a layout string,
 * the logic adds a bar selector component when it starts, and simulated clicks travel from the
 * screen to the logic's release handler and to each active component. Other tests check that
 * removal waits for the screen, how locked and marked buttons swap icons and colours, and the
 * fade, clipping, raycast filter, switcher, save icon and list widgets on a hand-built canvas.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The uGUI framework (CLogicUGui, CUGuiScreen, CGuiLogicBase) and the game's widgets.
public class WidgetTests
{
	/// <summary>
	/// A logic whose scene name defaults to Widgets or is taken from the params identifier, so a
	/// test can point it at a scene that has no layout; it records every released button identifier
	/// in order.
	/// </summary>
	public class WidgetLogic : CGuiLogicBase
	{
		public List<string> m_Released = new List<string>();
		public CUGuiBarSelectorComponent m_Bar;
		public WidgetLogic() { Scene = "Widgets"; }
		public override void OnParams(CLogicParams _Params) { base.OnParams(_Params); if (_Params != null) Scene = _Params.m_Identifier; }
		public override void OnStart()
		{
			base.OnStart();
			m_Bar = new CUGuiBarSelectorComponent();
			// Adding the bar with AddGuiComponent is what lets the bar's buttons change its value
			// in the tests below.
			m_Bar.Init(this, FindTransform("Bar"), false, true);
			AddGuiComponent(m_Bar);
		}
		public override void OnUGuiButtonReleased(Selectable _Button, string _Identifier) { base.OnUGuiButtonReleased(_Button, _Identifier); m_Released.Add(_Identifier); }
	}

	/// <summary>
	/// Layout for the Widgets scene: a canvas with a screen that holds the bar and its two arrow
	/// buttons, a play button carrying button data, a lock button with two icon images, and an
	/// event system for the clicks.
	/// </summary>
	const string c_Widgets = "Canvas:Canvas,CUGuiScreen{ Bar{ BarItem btn_Left:Button btn_Right:Button }"
		+ " btn_Play:ButtonDRALAVIA,CUGuiButtonData btn_Lock:ButtonDRALAVIA{ Lock_Icon:Image Mark_Icon:Image } } EventSystem:EventSystem";

	/// <summary>
	/// Boots the game, provides the layout under the name that WidgetLogic uses as its scene, adds
	/// the logic and runs two frames, after which the tests expect it started and its screen
	/// initialised.
	/// </summary>
	static WidgetLogic Open()
	{
		TestGame.Boot(30);
		SceneObjects.Provide("Widgets", c_Widgets);
		WidgetLogic logic = CLogicManager.Instance.AddLogic<WidgetLogic>();
		EnginePlayer.RunFrames(2);
		return logic;
	}

	[Fact]
	public void ButtonEventsOfTheScreenReachTheLogicAndItsActiveComponents()
	{
		WidgetLogic logic = Open();
		Assert.True(logic.m_bStarted && logic.m_bScreenInit);
		Assert.Same(logic, logic.GuiScreens[0].ParentLogic);
		int scrolled = 0;
		logic.m_Bar.m_OnScrollDelegate = () => scrolled++;
		logic.m_Bar.SetMaxValue(4);

		// Setting the identifier before the click is what makes the first released entry read
		// play.
		SceneObjects.Find("btn_Play").GetComponent<CUGuiButtonData>().m_ButtonIdentifier = "play";
		SceneObjects.Click("Canvas", "btn_Play");
		SceneObjects.Click("Bar", "btn_Right");
		SceneObjects.Click("Bar", "btn_Right");
		SceneObjects.Click("Bar", "btn_Left");
		Assert.Equal(new[] { "play", "btn_Right", "btn_Right", "btn_Left" }, logic.m_Released); // the identifier, else the name
		// Right, right, left from 0 leaves the value at 1, and the three clicks plus the
		// SetMaxValue call make four scroll callbacks.
		Assert.Equal(1, logic.m_Bar.GetValue());
		Assert.Equal(4, scrolled); // SetMaxValue forces one
		// The normalized value is the value over the maximum: 1 / 4 = 0.25.
		Assert.Equal(0.25f, logic.m_Bar.GetNormalizedValue());

		logic.m_Bar.Active = false; // an inactive component gets no events
		// Re-activating the object leaves the component's Active flag as the only difference, so
		// an unchanged value shows the component was skipped.
		SceneObjects.Find("Bar").SetActive(true);
		SceneObjects.Click("Bar", "btn_Right");
		Assert.Equal(1, logic.m_Bar.GetValue());
		// The logic itself still records the release, so only the inactive component misses the
		// event.
		Assert.Equal("btn_Right", logic.m_Released[4]);

		// The removal is checked only after two frames, by which time the logic is no longer
		// listed and its objects cannot be found.
		CLogicManager.Instance.RemoveLogic(logic);
		EnginePlayer.RunFrames(2);
		Assert.Null(CLogicManager.Instance.GetLogic<WidgetLogic>());
		Assert.Null(SceneObjects.Find("btn_Play")); // its scene is unloaded
	}

	[Fact]
	public void AGuiLogicIsRemovedOnlyOnceItsScreenRegistered()
	{
		TestGame.Boot(30);
		// The identifier becomes the scene name through OnParams; no layout is provided for
		// NoScreen, so the screen never registers.
		WidgetLogic logic = CLogicManager.Instance.AddLogic<WidgetLogic>(new CLogicParams { m_Identifier = "NoScreen" });
		EnginePlayer.RunFrames(2);
		Assert.True(logic.m_bStarted);
		Assert.False(logic.m_bScreenInit);
		// The removal is held back while the screen is not registered, so three frames later the
		// logic is still there.
		CLogicManager.Instance.RemoveLogic(logic);
		EnginePlayer.RunFrames(3);
		Assert.Same(logic, CLogicManager.Instance.GetLogic<WidgetLogic>());
	}

	[Fact]
	public void LockedAndMarkedButtonsSwitchTheirTransitions()
	{
		Open();
		ButtonDRALAVIA button = SceneObjects.Find("btn_Lock").GetComponent<ButtonDRALAVIA>();
		GameObject lockIcon = SceneObjects.Find("Lock_Icon"), markIcon = SceneObjects.Find("Mark_Icon");
		// The lock icon is shown only in the locked state, by visibility, while the mark icon
		// changes colour for the marked and locked states.
		button.DralaviaTransitions.Add(new TransitionDRALAVIA { gameObject = lockIcon, transitionState = ETransitionDRALAVIAState.Locked, transitionMode = ETransitionDRALAVIAMode.Visibility });
		button.DralaviaTransitions.Add(new TransitionDRALAVIA { gameObject = markIcon, colorMarked = Color.red, colorLocked = Color.black, transitionMode = ETransitionDRALAVIAMode.Color });
		int changes = 0;
		button.OnDralaviaStateChange += () => changes++;

		// Locking sets interactable and applies the transitions at once, while the state-change
		// event waits for the end of the frame.
		button.Locked = true;
		Assert.False(button.interactable);
		Assert.True(lockIcon.activeSelf);
		Assert.Equal(Color.black, markIcon.GetComponent<Image>().color);
		EnginePlayer.Step();
		Assert.Equal(1, changes); // told once, at the end of the frame

		button.Locked = false;
		Assert.True(button.interactable);
		Assert.False(lockIcon.activeSelf);
		button.Marked = true;
		Assert.Equal(Color.red, markIcon.GetComponent<Image>().color);
		button.Marked = false;
		// With neither state set, the colour transition falls back to the button's normal colour.
		Assert.Equal(button.colors.normalColor, markIcon.GetComponent<Image>().color);
	}

	[Fact]
	public void FadeClippingRaycastFiltersSwitchersSaveIconAndLists()
	{
		TestGame.Boot(30);
		UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		// This canvas is built directly in the active scene with no logic, so each widget is
		// exercised on its own.
		SceneObjects.Build(scene, "Canvas:Canvas{ Fade:Image,CUGuiFadeHelper{ Label:Text Inner:Image,CUGuiFadeHelper } Clip:CUGuiClippingMask{ Clipped:Image }"
			+ " Switch:CUGuiObjectSwitcher{ A B:CUGuiObjectSwitcher{ B1 B2 } } Save:Image,CUGuiSaveIcon"
			+ " List:UiList(m_listEntry=Entry){ Entry:Button,UiListEntry(m_optionalButton=Entry) } }");

		// fade: the alpha of the graphics below, a nested helper derives it; faded out, raycasts are filtered
		CUGuiFadeHelper fade = SceneObjects.Find("Fade").GetComponent<CUGuiFadeHelper>(), inner = SceneObjects.Find("Inner").GetComponent<CUGuiFadeHelper>();
		// REVERSED_DERIVE makes the inner helper take one minus the outer alpha: 0.5 gives 0.5 and
		// 0 gives 1.
		inner.Usage0 = CUGuiFadeHelper.EUsage.REVERSED_DERIVE;
		inner.ImmediateMode = fade.ImmediateMode = fade.AdjustRaycast = true;
		fade.Speed = 1f;
		inner.Speed = 1f;
		fade.Alpha0 = 0.5f;
		Assert.Equal(0.5f, SceneObjects.Find("Label").GetComponent<Text>().color.a);
		Assert.Equal(0.5f, inner.GetComponent<Image>().color.a);
		fade.Alpha0 = 0f;
		Assert.Equal(0f, SceneObjects.Find("Label").GetComponent<Text>().color.a);
		Assert.Equal(1f, inner.GetComponent<Image>().color.a);
		// With AdjustRaycast set, a fully faded-out image refuses raycasts, and it accepts them
		// again at alpha 1.
		Assert.False(fade.GetComponent<Image>().Raycast(Vector2.zero, null));
		fade.Alpha0 = 1f;
		Assert.True(fade.GetComponent<Image>().Raycast(Vector2.zero, null));
		// Out of immediate mode, one step at Speed 0.5 moves alpha from 1 to 0.5 instead of
		// straight to 0.
		fade.ImmediateMode = false; // eased over the frames
		fade.Speed = 0.5f;
		fade.Alpha0 = 0f;
		EnginePlayer.Step();
		Assert.Equal(0.5f, fade.GetComponent<Image>().color.a);

		// clipping: the graphics below the mask get their own scissor material
		EnginePlayer.Step();
		Assert.StartsWith("scis", SceneObjects.Find("Clipped").GetComponent<Image>().material.name);

		// raycast filter by rect
		GameObject rectObject = SceneObjects.Find("Clipped");
		CIgnoreRaycastRect filter = rectObject.AddComponent<CIgnoreRaycastRect>();
		filter.RaycastEnabled = true;
		// Raycasts inside the rect pass and those outside fail: (5,5) lies within 0..10 and (15,5)
		// does not.
		filter.Rect = new Rect(0, 0, 10, 10);
		Assert.True(rectObject.GetComponent<Image>().Raycast(new Vector2(5, 5), null));
		Assert.False(rectObject.GetComponent<Image>().Raycast(new Vector2(15, 5), null));

		// switchers: one object of the list shown, and the chosen one switches its own list
		CUGuiObjectSwitcher sw = SceneObjects.Find("Switch").GetComponent<CUGuiObjectSwitcher>(), sub = SceneObjects.Find("B").GetComponent<CUGuiObjectSwitcher>();
		sw.m_ObjectList = new List<GameObject> { SceneObjects.Find("A"), SceneObjects.Find("B") };
		sub.m_ObjectList = new List<GameObject> { SceneObjects.Find("B1"), SceneObjects.Find("B2") };
		// Picking B shows it and hides A; SwitchChildObject(0) then makes B's own switcher show B1
		// and hide B2.
		sw.SwitchObject(1);
		sw.SwitchChildObject(0);
		Assert.True(!SceneObjects.Shown("A") && SceneObjects.Shown("B") && SceneObjects.Shown("B1") && !SceneObjects.Shown("B2"));
		Assert.Equal(1, sw.GetCurrentObjectId());
		// An index past the end of the two-object list is ignored, so the current object stays 1.
		sw.SwitchObject(5);
		Assert.Equal(1, sw.GetCurrentObjectId());

		// save icon: shown for a while when a dirty slot is saved
		Image saveIcon = SceneObjects.Find("Save").GetComponent<Image>();
		// The icon starts hidden; it is expected to show within a frame of saving a dirty slot and
		// to hide again before 50 more frames pass.
		Assert.False(saveIcon.enabled);
		CSaveDataManager.Instance.SetCurrentSlotId(0);
		CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;
		CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
		EnginePlayer.Step();
		Assert.True(saveIcon.enabled);
		EnginePlayer.RunFrames(50);
		Assert.False(saveIcon.enabled);

		// list: entries cloned from the hidden template, a click on an entry tells its index
		UiList list = SceneObjects.Find("List").GetComponent<UiList>();
		// The template entry stays hidden, and each AddEntry adds a clone; the second clone gets
		// index 1.
		Assert.False(SceneObjects.Shown("Entry"));
		list.AddEntry();
		UiListEntry second = list.AddEntry();
		int clicked = -1;
		list.OnEntryClicked += _i => clicked = _i;
		second.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(1, clicked);
		Assert.Equal(2, list.EntryCount);
		Assert.Same(second, list.Find(_e => _e.Index == 1));
		list.RemoveAllEntries();
		Assert.Equal(0, list.EntryCount);
	}
}
