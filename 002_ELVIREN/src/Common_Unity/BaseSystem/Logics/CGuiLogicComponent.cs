/*
 * Base for one part of a GUI screen. Init stores the owning logic and root element, lets the
 * subclass look up its elements through OnInitGuiElements, then hides the root and applies the
 * requested active state. Active toggles the root's GameObject and raises OnActivate or
 * OnDeactivate only on real changes, while UpdateWanted tells the logic whether OnUpdate should be
 * called. The remaining virtual methods are empty hooks for updates, uGUI events and back/forward
 * navigation, and the helpers find and select elements under the root through the current
 * EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/** \brief	One part of a CGuiLogicBase screen, below its root element: it finds its elements there, is shown
 *          and hidden through Active, and gets updates and button events from its logic while active. */
public class CGuiLogicComponent
{
    private bool m_bActive = false;
    private bool m_bAlwaysUpdate = false;

    public CGuiLogicBase GuiLogic { get; private set; }
    public RectTransform RootElement { get; private set; }

    public bool Active
    {
        get { return m_bActive; }
        set
        {
            // Setting the same value again does nothing, so neither hook fires twice in a row.
            if (m_bActive == value)
                return;
            m_bActive = value;
            RootElement.gameObject.SetActive(value);
            if (value)
                OnActivate();
            else
                OnDeactivate();
        }
    }

    internal bool UpdateWanted { get { return m_bActive || m_bAlwaysUpdate; } }

    /// <param name="_bAlwaysUpdate">  Updated by the logic even while inactive. </param>
    /// <param name="_bActive">        Shown and activated right away. </param>
    public void Init(CGuiLogicBase _GuiLogic, RectTransform _RootElement, bool _bAlwaysUpdate = false, bool _bActive = false)
    {
        GuiLogic = _GuiLogic;
        RootElement = _RootElement;
        m_bAlwaysUpdate = _bAlwaysUpdate;

        OnInitGuiElements();
        // The root is hidden before Active is assigned because m_bActive is still false here. With
        // _bActive false the setter returns early, so without this line the root would stay in
        // whatever state the scene left it.
        RootElement.gameObject.SetActive(false);
        Active = _bActive;
    }

    internal void DeinitGuiElements()
    {
        OnDeinitGuiElements();
    }

    internal bool OwnsElement(Selectable _Selectable)
    {
        // Only an active component claims a selectable, and only one inside its root hierarchy;
        // IsChildOf also counts the root itself.
        return m_bActive && _Selectable != null && _Selectable.transform.IsChildOf(RootElement);
    }

    public T FindElement<T>(string _ElementName, bool _bCheck = false) where T : Component
    {
        GameObject lObject = CUnityUtils.FindGameObject(RootElement.gameObject, _ElementName);
        T rRes = lObject != null ? lObject.GetComponent<T>() : null;
        // With _bCheck false, a missing object or component just yields null; with _bCheck true,
        // it also fails the assertion.
        CDralaviaDebug.Assert((_bCheck == false) || (rRes != null), "GameObject '" + _ElementName + "' is missing or is missing a component of type " + typeof(T) + "!");
        return rRes;
    }

    public RectTransform FindTransform(string _TransformName, bool _bCheck = false)
    {
        return FindElement<RectTransform>(_TransformName, _bCheck);
    }

    public void SetupFirstSelected(Selectable _Selectable)
    {
        GameObject lObject = _Selectable != null ? _Selectable.gameObject : null;
        EventSystem.current.firstSelectedGameObject = lObject;
        EventSystem.current.SetSelectedGameObject(lObject);
    }

    public void SetupFirstSelected(string _ElementName, bool _bCheck = false)
    {
        SetupFirstSelected(FindElement<Selectable>(_ElementName, _bCheck));
    }

    public bool IsSelectedInEventSystem()
    {
        GameObject lSelected = EventSystem.current.currentSelectedGameObject;
        return lSelected != null && lSelected.transform.IsChildOf(RootElement);
    }

    protected virtual void OnInitGuiElements()
    {
    }

    protected virtual void OnDeinitGuiElements()
    {
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnUGuiEvent(EventTriggerType _EventType, Selectable _Button)
    {
    }

    public virtual void OnUGuiButtonEvent(EventTriggerType _EventType, Selectable _Button, string _Identifier)
    {
    }

    public virtual void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
    {
    }

    /// <returns> False if the component handled the back request itself. </returns>
    public virtual bool NotifyBack()
    {
        return true;
    }

    public virtual void NotifyForward()
    {
    }
}
