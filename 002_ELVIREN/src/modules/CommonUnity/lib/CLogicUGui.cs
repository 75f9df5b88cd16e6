/*
 * Base logic for a uGUI screen set: it owns the list of screen components, turns their UI events
 * into click, press and generic callbacks for subclasses, and looks up named elements across those
 * screens. Logics that keep their scene (SceneAutoRemove false) park their deactivated screens in
 * a static cache keyed by scene name during OnEnd, and the next logic started on that scene takes
 * them back in OnStart. DestroyCachedScenes unloads whatever is still parked. A static receiver
 * list lets a logic hear about clicks handled by other logics.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CLogicUGui : CLogic, IUGuiCallbackReceiver
{
    //
    //------------------------------------------------------------
    public class CCachedSceneData
    {
        /// <summary>
        /// Scene name plus the screens parked for it between one logic's OnEnd and the next OnStart
        /// on that scene.
        /// </summary>
        public string GuiScene;
        public List<CUGuiScreen> GuiScreens;
    }

    //
    //------------------------------------------------------------
    static Dictionary<string, CCachedSceneData> ms_CachedScenes = new Dictionary<string, CCachedSceneData>();
    /// <summary>
    /// Logics that want to hear about clicks handled by other logics; registration keeps each logic
    /// in it at most once.
    /// </summary>
    static List<CLogicUGui> ms_GlobalButtonReleasedRecieverList = new List<CLogicUGui>();

    //
    //------------------------------------------------------------
    static System.Func<bool> s_CheckSmallScreenFunc = null;
    /// <summary>
    /// Optional hook queried in each OnStart; when it returns true, OnSmallScreenDevice scales the
    /// screens' canvases.
    /// </summary>
    public static System.Func<bool> CheckSmallScreenFunc { get { return s_CheckSmallScreenFunc; } set { s_CheckSmallScreenFunc = value; } }
    //
    //------------------------------------------------------------

    public static void DestroyCachedScenes()
    {
        // Unloads each parked scene asynchronously and empties the cache, so later OnStart calls
        // find nothing to reuse.
        foreach (var rValue in ms_CachedScenes.Values)
        {
            SceneManager.UnloadSceneAsync(rValue.GuiScene);
        }
        ms_CachedScenes.Clear();
    }

    //
    //------------------------------------------------------------
    List<CUGuiScreen> m_GuiScreens = new List<CUGuiScreen>();

    //
    //------------------------------------------------------------
    //

    public CLogicUGui()
        : base()
    {
        m_bScreenInit = false;
    }

    //
    //------------------------------------------------------------
    //

    public override void OnParams(CLogicParams _Params)
    {
        base.OnParams(_Params);
    }

    //
    //------------------------------------------------------------
    //
    public override void OnLoad()
    {
        base.OnLoad();
    }

    //
    //------------------------------------------------------------
    //

    public override void OnStart()
    {
        if (SceneAutoRemove == false)
        {
            // Reuses screens parked by an earlier OnEnd on the same scene: each is registered to
            // this logic and reactivated, and the entry is removed so a later start on that scene
            // cannot take them again.
            if (ms_CachedScenes.ContainsKey(this.GuiScene))
            {
                foreach (var rLocalGuiScreen in ms_CachedScenes[this.GuiScene].GuiScreens)
                {
                    rLocalGuiScreen.RegisterToLogic(this);
                    rLocalGuiScreen.gameObject.SetActive(true);
                }
                ms_CachedScenes.Remove(this.GuiScene);
            }
        }

        // Queried after any cached screens have been restored, so reused screens are scaled as
        // well.
        if (s_CheckSmallScreenFunc != null && s_CheckSmallScreenFunc())
        {
            OnSmallScreenDevice();
        }

        base.OnStart();
    }

    //
    //------------------------------------------------------------
    //

    public void RegisterToGlobalButtonReleasedRecieverList()
    {
        if (!ms_GlobalButtonReleasedRecieverList.Contains(this))
        {
            ms_GlobalButtonReleasedRecieverList.Add(this);
        }
    }

    public void DeRegisterToGlobalButtonReleasedRecieverList()
    {
        ms_GlobalButtonReleasedRecieverList.Remove(this);
    }

    //
    //------------------------------------------------------------
    //

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    //
    //------------------------------------------------------------
    //

    public override void PostUpdate()
    {
        // Left empty, so the base PostUpdate does not run for this logic.
        ;
    }

    //
    //------------------------------------------------------------
    //

    public override void OnEnd()
    {
        // Deregisters first, so an ending logic no longer receives click notices from others.
        this.DeRegisterToGlobalButtonReleasedRecieverList();

        // Every live screen gets OnEnd before any of them is unregistered or hidden.
        foreach (var rGuiScreen in this.GuiScreens)
        {
            if (rGuiScreen != null && rGuiScreen.gameObject != null)
            {
                rGuiScreen.OnEnd();
            }
        }

        if (SceneAutoRemove == false)
        {
            foreach (var rGuiScreen in this.GuiScreens)
            {
                if (rGuiScreen != null && rGuiScreen.gameObject != null)
                {
                    rGuiScreen.UnregisterFromLogic();
                    rGuiScreen.gameObject.SetActive(false);
                }
            }

            // One parked set per scene is expected; a second one would replace the first in the
            // dictionary assignment below.
            CDralaviaDebug.Assert(ms_CachedScenes.ContainsKey(this.GuiScene) == false, "There is previously cached data for this GuiScene!");

            {
                var rCache = new CCachedSceneData();
                rCache.GuiScene = this.GuiScene;
                // Stores the list object itself, so the cache entry and this logic share one list.
                rCache.GuiScreens = this.GuiScreens;
                ms_CachedScenes[this.GuiScene] = rCache;
            }
        }

        base.OnEnd();
    }

    //
    //------------------------------------------------------------
    //

    public virtual void OnUGuiEvent(EventTriggerType _EventType, UnityEngine.UI.Selectable _Selectable)
    {
        // Maps uGUI trigger types to callbacks; for click, submit, press and all other events the
        // identifier is CUGuiButtonData.m_ButtonIdentifier when set and otherwise the GameObject
        // name, so a button named OkButton without that data reports OkButton.
        switch (_EventType)
        {
            case EventTriggerType.Select:
                // Selection only plays the configured hover sound and reaches no subclass
                // callback.
                if (_Selectable != null)
                {
                    CUGuiButtonData.PlayConfiguredHoverSfx(_Selectable);
                }
                break;

            case EventTriggerType.PointerClick:
            // Clicks and submits take the same path, both ending in OnUGuiButtonReleased.
            case EventTriggerType.Submit:
                {
                    var lComp = _Selectable.GetComponent<CUGuiButtonData>();
                    if (lComp == null || string.IsNullOrEmpty(lComp.m_ButtonIdentifier))
                    {
                        this.OnUGuiButtonClickEvent(_Selectable, _Selectable.name);
                    }
                    else
                    {
                        this.OnUGuiButtonClickEvent(_Selectable, lComp.m_ButtonIdentifier);
                    }
                    break;
                }

            case EventTriggerType.PointerDown:
                {
                    var lComp = _Selectable.GetComponent<CUGuiButtonData>();
                    if (lComp == null || string.IsNullOrEmpty(lComp.m_ButtonIdentifier))
                    {
                        this.OnUGuiButtonPressEvent(_Selectable, _Selectable.name);
                    }
                    else
                    {
                        this.OnUGuiButtonPressEvent(_Selectable, lComp.m_ButtonIdentifier);
                    }
                    break;
                }

            default:
                {
                    var lComp = _Selectable.GetComponent<CUGuiButtonData>();
                    if (lComp == null || string.IsNullOrEmpty(lComp.m_ButtonIdentifier))
                    {
                        this.OnUGuiButtonEvent(_EventType, _Selectable, _Selectable.name);
                    }
                    else
                    {
                        this.OnUGuiButtonEvent(_EventType, _Selectable, lComp.m_ButtonIdentifier);
                    }
                    break;
                }
        }
    }

    //
    //------------------------------------------------------------
    //

    public void OnUGuiButtonClickEvent(UnityEngine.UI.Selectable _Button, string _Identifier)
    {
        // Other registered logics are told first, before this logic's sound and its own release
        // callback; this logic is skipped even when it is registered itself.
        foreach (var lLogic in ms_GlobalButtonReleasedRecieverList)
        {
            if (lLogic != this)
            {
                lLogic.OnUGuiGlobalButtonReleased(_Button, _Identifier);
            }
        }

        bool bPlaySfxWithoutCondition = true;
        // A toggle whose isOn is false at this point plays no press sound; other selectables, and
        // toggles that are on, always do.
        if ((_Button is UnityEngine.UI.Toggle) && !(_Button as UnityEngine.UI.Toggle).isOn)
        {
            bPlaySfxWithoutCondition = false;
        }
        if (bPlaySfxWithoutCondition)
        {
            CUGuiButtonData.PlayConfiguredPressSfx(_Button);
        }

        this.OnUGuiButtonReleased(_Button, _Identifier);
    }

    //
    //------------------------------------------------------------
    //

    public void OnUGuiButtonPressEvent(Selectable _Button, string _Identifier)
    {
        this.OnUGuiButtonPressed(_Button, _Identifier);
    }

    //
    //------------------------------------------------------------
    //

    public virtual void OnUGuiButtonEvent(EventTriggerType _EventType, UnityEngine.UI.Selectable _Button, string _Identifier)
    {
    }

    //
    //------------------------------------------------------------
    //

    public virtual void OnUGuiButtonPressed(Selectable _Button, string _EventIdentifier)
    {
    }

    //
    //------------------------------------------------------------
    //

    public virtual void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
    {
    }

    //
    //------------------------------------------------------------
    //

    public virtual void OnUGuiGlobalButtonReleased(Selectable _Button, string _EventIdentifier)
    {
    }

    //
    //------------------------------------------------------------
    //

    public RectTransform FindTransform(string _TransformName)
    {
        // Returns the RectTransform of the first object with this name, searching screens in list
        // order and skipping null entries; the search stops at the first name match even if that
        // object lacks a RectTransform, and then returns null.
        foreach (var rGuiScreen in this.GuiScreens)
        {
            if (rGuiScreen != null)
            {
                var lObject = CUnityUtils.FindGameObject(rGuiScreen.gameObject, _TransformName);
                if (lObject != null)
                {
                    return lObject.GetComponent<RectTransform>();
                }
            }
        }
        return null;
    }


    //
    //------------------------------------------------------------
    //

    public RectTransform FindTransform(string _TransformName, bool _bCheck)
    {
        var rRes = this.FindTransform(_TransformName);
        // With _bCheck true, a missing object or component trips the assert; the result is
        // returned either way.
        CDralaviaDebug.Assert((_bCheck == false) || (rRes != null), "GameObject '" + _TransformName + "' is missing or is missing a RectTransform component!");
        return rRes;
    }


    //
    //------------------------------------------------------------
    //

    public UIBehaviour FindElement(string _ElementName)
    {
        // Same first-match search as FindTransform, returning the object's UIBehaviour, such as an
        // Image, Text or Button.
        foreach (var rGuiScreen in this.GuiScreens)
        {
            if (rGuiScreen != null)
            {
                var lObject = CUnityUtils.FindGameObject(rGuiScreen.gameObject, _ElementName);
                if (lObject != null)
                {
                    return lObject.GetComponent<UIBehaviour>();
                }
            }
        }
        return null;
    }

    //
    //------------------------------------------------------------
    //

    public UIBehaviour FindElement(string _ElementName, bool _bCheck)
    {
        var rRes = this.FindElement(_ElementName);
        CDralaviaDebug.Assert((_bCheck == false) || (rRes != null), "GameObject '" + _ElementName + "' is missing or is missing a UIBehaviour component!");
        return rRes;
    }


    //
    //------------------------------------------------------------
    //

    public T FindElement<T>(string _ElementName) where T : Behaviour
    {
        // Generic form of the first-match search; its constraint is Behaviour, while the checking
        // overload below narrows it to UIBehaviour.
        foreach (var rGuiScreen in this.GuiScreens)
        {
            if (rGuiScreen != null)
            {
                var lObject = CUnityUtils.FindGameObject(rGuiScreen.gameObject, _ElementName);
                if (lObject != null)
                {
                    return lObject.GetComponent<T>();
                }
            }
        }
        return default(T);
    }


    //
    //------------------------------------------------------------
    //

    public T FindElement<T>(string _ElementName, bool _bCheck) where T : UIBehaviour
    {
        var rRes = this.FindElement<T>(_ElementName);
        CDralaviaDebug.Assert((_bCheck == false) || (rRes != null), "GameObject '" + _ElementName + "' is missing or is missing a component of type " + typeof(T) + "!");
        return rRes;
    }

    //
    //------------------------------------------------------------
    //

    public List<T> FindElements<T>() where T : UIBehaviour
    {
        // Concatenates the results of every non-null screen: the first non-null list from
        // FindScripts becomes the result and later ones are appended to it, so with no screens, or
        // none yielding a list, the result is null rather than empty.
        List<T> lResult = null;
        foreach (var rGuiScreen in this.GuiScreens)
        {
            if (rGuiScreen != null)
            {
                var lFound = CUnityUtils.FindScripts<T>(rGuiScreen.gameObject, null);
                if (lResult == null)
                {
                    lResult = lFound;
                }
                else if (lFound != null)
                {
                    lResult.AddRange(lFound);
                }
            }
        }
        return lResult;
    }

    //
    //------------------------------------------------------------
    //

    public string GuiScene
    {
        get
        {
            // Alias for the base logic's Scene, which also keys the screen cache.
            return this.Scene;
        }
        set
        {
            this.Scene = value;
        }
    }

    //
    //------------------------------------------------------------
    //

    public List<CUGuiScreen> GuiScreens
    {
        get
        {
            return this.m_GuiScreens;
        }
        set
        {
            this.m_GuiScreens = value;
        }
    }

    //
    //------------------------------------------------------------
    //

    internal void AddScreen(CUGuiScreen _GuiScreen)
    {
        // Links the screen both ways, then strips every null entry; List.Remove drops one null per
        // call and returns false once none remain.
        this.GuiScreens.Add(_GuiScreen);
        _GuiScreen.ParentLogic = this;
        while (this.GuiScreens.Remove(null))
        {
        }
    }

    //
    //------------------------------------------------------------
    //

    protected virtual void OnSmallScreenDevice()
    {
        CDralaviaDebug.LogWarning("OnSmallScreenDevice");

        // Multiplies each screen's current canvas scale by that screen's own factor, for example
        // 1.0 with factor 1.5 gives 1.5.
        for (int i = 0; i < this.GuiScreens.Count; ++i)
        {
            this.GuiScreens[i].Canvas.scaleFactor *= this.GuiScreens[i].SmallScreenAdjustFactor;
        }
    }
}
