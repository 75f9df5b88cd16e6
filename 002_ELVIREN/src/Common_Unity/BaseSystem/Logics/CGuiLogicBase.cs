/*
 * Runs a uGUI logic whose work is split into CGuiLogicComponent parts registered through
 * AddGuiComponent. OnLoad subscribes to sceneLoaded before the base class starts loading the
 * Scene, then calls OnSceneLoaded directly if the scene is already loaded. Either way,
 * OnSceneLoaded runs once the scene is there. Each update goes only to components that want it,
 * and each uGUI event goes only to components owning the selectable. OnEnd drops the subscription
 * and deinitialises and clears the components before the base class unloads the scene.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/** \brief	A uGUI logic built of CGuiLogicComponent parts: it updates its active components and hands
 *          them the button events of the selectables below their root elements. */
public class CGuiLogicBase : CLogicUGui
{
    private List<CGuiLogicComponent> m_GuiComponents = new List<CGuiLogicComponent>();

    /// <summary> True for dialogs that wait for the player (see CQuestWaitForAllDialogsClosed). </summary>
    public bool IsPopup { get; set; }

    public override void OnLoad()
    {
        // Subscribing before base.OnLoad starts the load means the load event cannot be missed;
        // the check below handles a scene that is already loaded, such as a kept one reused when
        // SceneAutoRemove is false.
        SceneManager.sceneLoaded += OnGuiSceneLoaded;
        base.OnLoad();
        if (SceneHandle.isLoaded)
        {
            SceneManager.sceneLoaded -= OnGuiSceneLoaded;
            OnSceneLoaded();
        }
    }

    private void OnGuiSceneLoaded(Scene _Scene, LoadSceneMode _Mode)
    {
        // sceneLoaded fires for every scene, including those of other logics, so only this logic's
        // own scene ends the wait.
        if (!_Scene.Equals(SceneHandle))
            return;
        SceneManager.sceneLoaded -= OnGuiSceneLoaded;
        OnSceneLoaded();
    }

    /// <summary> Called when the Scene of this logic has been loaded. </summary>
    public virtual void OnSceneLoaded()
    {
    }

    public void AddGuiComponent(CGuiLogicComponent _Component)
    {
        m_GuiComponents.Add(_Component);
    }

    public void HideAllComponents()
    {
        for (int i = 0; i < m_GuiComponents.Count; ++i)
            m_GuiComponents[i].Active = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        for (int i = 0; i < m_GuiComponents.Count; ++i)
        {
            if (m_GuiComponents[i].UpdateWanted)
                m_GuiComponents[i].OnUpdate();
        }
    }

    public override void OnUGuiEvent(EventTriggerType _EventType, Selectable _Selectable)
    {
        base.OnUGuiEvent(_EventType, _Selectable);
        for (int i = 0; i < m_GuiComponents.Count; ++i)
        {
            // Several components may own the same selectable, and each of them gets the event.
            if (m_GuiComponents[i].OwnsElement(_Selectable))
                m_GuiComponents[i].OnUGuiEvent(_EventType, _Selectable);
        }
    }

    public override void OnUGuiButtonEvent(EventTriggerType _EventType, Selectable _Button, string _Identifier)
    {
        base.OnUGuiButtonEvent(_EventType, _Button, _Identifier);
        for (int i = 0; i < m_GuiComponents.Count; ++i)
        {
            if (m_GuiComponents[i].OwnsElement(_Button))
                m_GuiComponents[i].OnUGuiButtonEvent(_EventType, _Button, _Identifier);
        }
    }

    public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
    {
        base.OnUGuiButtonReleased(_Button, _EventIdentifier);
        for (int i = 0; i < m_GuiComponents.Count; ++i)
        {
            if (m_GuiComponents[i].OwnsElement(_Button))
                m_GuiComponents[i].OnUGuiButtonReleased(_Button, _EventIdentifier);
        }
    }

    public override void OnEnd()
    {
        // This covers a logic that ends before its scene finished loading, whose handler would
        // otherwise stay subscribed.
        SceneManager.sceneLoaded -= OnGuiSceneLoaded;
        for (int i = 0; i < m_GuiComponents.Count; ++i)
            m_GuiComponents[i].DeinitGuiElements();
        m_GuiComponents.Clear();
        base.OnEnd();
    }
}
