/*
 * Keeps a stack of game logic objects, bottom first, and changes it only through a command queue.
 * AddLogic and the Remove methods fill the queue, and OnUpdateManager applies it before each
 * update. Logics on the stack start once all scenes are loaded. Then all started logics get
 * OnUpdate, except that while an exclusive logic exists only the newest one and the
 * persistent-update logics do, and every started logic gets PostUpdate. Removing a logic normally
 * removes all logics above it too, top first. A non-fatal command failure retries the rest of its
 * batch next update.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Reflection;
using UnityEngine.SceneManagement;

[assembly: Obfuscation(Exclude = false, Feature = "ren")]


public class CLogicManager : CDralaviaManagerBase
{
    /// <summary>
    /// Events passed to listeners: ADD when AddLogic queues a logic, START after its OnStart, END
    /// after each removed logic's OnEnd, and ENDALL once, with a null logic, after a remove-all.
    /// </summary>
    public enum EAction
    {
        ADD,
        START,
        END,
        ENDALL
    }

    // Internal stuff
    private static CLogicManager instance = null;
    /// <summary>
    /// The logic stack, ordered bottom to top: AddLast pushes, a node's Previous is its parent, and
    /// removals walk from Last backwards.
    /// </summary>
    private LinkedList<CLogic> m_LogicList;
    public LinkedList<CLogic> LogicList => m_LogicList;

    /// <summary>
    /// Logics added as exclusive, in the order they were made exclusive; they are also on
    /// m_LogicList, and while this list is not empty only its last entry and the persistent-update
    /// logics get OnUpdate.
    /// </summary>
    private LinkedList<CLogic> m_ExclusiveLogics;
    /// <summary>
    /// Pending commands; every stack change goes through here and is applied at the start of the
    /// next OnUpdateManager.
    /// </summary>
    private List<CLogicCommand> m_LogicCommands;
    /// <summary>
    /// Set while an iRemove call runs; a nested remove only logs an error and still goes on.
    /// </summary>
    private bool m_bRemovingLogic;
    /// <summary>
    /// Set by BlockManager; while true AddLogic returns null and ProcessCommand drops commands with
    /// a warning.
    /// </summary>
    private bool m_LogicCommandsBlocked = false;
    /// <summary>
    /// Reused per-frame snapshot of m_LogicList, so callbacks can queue commands while the update
    /// loops run; it has room for 128 logics and the stack must fit for CopyTo to succeed.
    /// </summary>
    private CLogic[] m_LogicsListCopy = new CLogic[128];

    /// <summary>
    /// Logics that still get OnUpdate while an exclusive logic is active; they are updated only in
    /// that case and need not be on the stack.
    /// </summary>
    private List<CLogic> m_PersistantUpdateLogics = new List<CLogic>(4);
    private List<ILogicManagerListener> m_Listeners = new List<ILogicManagerListener>(8);
    /// <summary>
    /// Set only in OnRemoveManager, so errors during the final drain are swallowed instead of
    /// logged or rethrown.
    /// </summary>
    private bool m_bSkipUpdateErrors;

    /// <summary>
    /// Removing first keeps each listener at most once and moves a re-added one to the end of the
    /// notification order; Synchronized locks on this instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddListener(ILogicManagerListener _Listener)
    {
        m_Listeners.Remove(_Listener);
        m_Listeners.Add(_Listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveListener(ILogicManagerListener _Listener)
    {
        m_Listeners.Remove(_Listener);
    }

    public void RemoveAllListeners()
    {
        m_Listeners.Clear();
    }

    public void AddPersistentUpdate(CLogic _Logic)
    {
        m_PersistantUpdateLogics.Add(_Logic);
    }

    public void RemovePersistentUpdate(CLogic _Logic)
    {
        m_PersistantUpdateLogics.Remove(_Logic);
    }

    // Public
    public static CLogicManager Instance { get { return instance; } }
    public int NumLogics { get { return m_LogicList.Count; } }
    public int NumExclusiveLogics { get { return m_ExclusiveLogics.Count; } }


    // --------------------------------------------
    public CLogicManager()
    {
        m_LogicList = new LinkedList<CLogic>();
        m_ExclusiveLogics = new LinkedList<CLogic>();
        m_LogicCommands = new List<CLogicCommand>();
    }

    //---------------------------------------------
    public string GetInfo()
    {
        // Each logic goes on its own line, indented one space more than the one below it, starting
        // at two spaces for the bottom logic, so the text shows stack depth.
        int Inset = 2;
        string ret = "Active Logics:\n";
        foreach (CLogic Logic in m_LogicList)
        {
            for (int s = 0; s < Inset; s++)
                ret += " ";
            ret += Logic.ToString() + "\n";
            Inset += 1;
        }
        return ret;
    }

    //---------------------------------------------
    protected override void OnAddManager()
    {
        instance = this;
    }


    //---------------------------------------------
    protected override void OnRemoveManager()
    {
        // Queues REMOVE_ALL and pumps updates until the queue drains; deferred commands are
        // re-queued each pass, so the loop is capped at 1000 passes.
        RemoveAllLogics();
        m_bSkipUpdateErrors = true;
        int x = 0;
        while (m_LogicCommands.Count > 0 && x++ < 1000)
        {
            OnUpdateManager(0);
        }
        instance = null;
    }


    private void OnAction(CLogic _Logic, EAction _Action)
    {
        for (int i = 0; i < m_Listeners.Count; ++i)
        {
            m_Listeners[i].OnLogicAction(_Logic, _Action);
        }
    }

    /// <summary>
    /// The logic's own OnUpdate runs first, then each listener that implements
    /// ILogicExtendedListener is told.
    /// </summary>
    private void OnUpdate(CLogic _Logic)
    {
        _Logic.OnUpdate();
        for (int i = 0; i < m_Listeners.Count; ++i)
        {
            if (m_Listeners[i] is ILogicExtendedListener)
                (m_Listeners[i] as ILogicExtendedListener).OnLogicUpdate(_Logic);
        }
    }

    private void OnPostUpdate(CLogic _Logic)
    {
        _Logic.PostUpdate();
        for (int i = 0; i < m_Listeners.Count; ++i)
        {
            if (m_Listeners[i] is ILogicExtendedListener)
                (m_Listeners[i] as ILogicExtendedListener).OnLogicPostUpdate(_Logic);
        }
    }

    //---------------------------------------------
    public static bool AllScenesLoaded
    {
        get
        {
            // SceneManager.sceneCount includes scenes still loading, so this is false while any
            // additive load is in progress; OnUpdateManager uses it to hold back OnStart.
            for(int a = 0; a < SceneManager.sceneCount; ++a)
            {
                if (!SceneManager.GetSceneAt(a).isLoaded)
                    return false;
            }
            return true;
        }
    }


    //---------------------------------------------
    protected override void OnUpdateManager(float aTimeElapsed)
    {
        // Before updating, take this opportunity to add/remove/clear the logics
        if (m_LogicCommands.Count > 0)
        {
            // Snapshot and clear, so commands queued while processing, for example from OnLoad,
            // wait for the next update instead of joining this batch.
            CLogicCommand[] commands = new CLogicCommand[m_LogicCommands.Count];
            m_LogicCommands.CopyTo(commands);
            m_LogicCommands.Clear();

            for (int j = 0; j < commands.Length; ++j)
            {
                try
                {
                    ProcessCommand(commands[j]);
                }
                catch (CLogicCommandException e)
                {
                    // When m_bSkipUpdateErrors is set, fatal and non-fatal failures alike are
                    // silently re-queued below.
                    if (!m_bSkipUpdateErrors)
                    {
                        string eMsg = commands[j].ToString() + "\nThe error is: " + e.Message;
                        // A fatal error rethrows before the re-queue below, so the failing command
                        // and the rest of this batch are not put back, and this update's logic
                        // pass does not run.
                        if (e.Fatal)
                            throw new CLogicCommandException("Error processing logic command: " + eMsg, true);

                        CDralaviaDebug.LogError("Non-Fatal Error processing logic command: " + eMsg);
                    }

                    // Non-fatal: the failing command and every later one go back behind any
                    // commands queued during this batch and are retried next update. Example: a
                    // REMOVE for a logic not yet started defers itself and a following ADD with
                    // it.
                    for (int l = j; l < commands.Length; ++l)
                        m_LogicCommands.Add(commands[l]);

                    break;
                }
            }
        }


        try
        {
            // Only the first LogicCount entries of the snapshot are read, so leftover entries from
            // earlier, longer stacks are ignored.
            int LogicCount = m_LogicList.Count;
            m_LogicList.CopyTo(m_LogicsListCopy, 0);
            // Decided once per update, after the commands ran, so a logic made exclusive this
            // frame already counts.
            bool bNoExclusiveLogicsExisting = (m_ExclusiveLogics.Count == 0);


            for (int i = 0; i < LogicCount; ++i)
            {
                var logic = m_LogicsListCopy[i];
                if (logic != null)
                {
                    // A logic starts on the first update it is on the stack while all scenes are
                    // loaded; m_bStarted is set before OnStart, so a logic whose OnStart throws is
                    // still treated as started and gets updated.
                    if (!logic.m_bStarted && AllScenesLoaded)
                    {
                        try
                        {
                            logic.m_bStarted = true;
                            logic.OnStart();
                            OnAction(logic, EAction.START);
                        }
                        catch (Exception e)
                        {
                            LogError(e);
                        }
                    }

                    if (logic.m_bStarted)
                    {
                        // With any exclusive logic present, ordinary logics are still started but
                        // not updated.
                        if(bNoExclusiveLogicsExisting)
                            OnUpdate(logic);
                    }
                }
            }

            // Execute the last exclusive logic as well as the "persisten update logics"
            if (!bNoExclusiveLogicsExisting)
            {
                // the last exclusive logic:
                if (m_ExclusiveLogics.Last.Value.m_bStarted)
                    OnUpdate(m_ExclusiveLogics.Last.Value);

                // persisten update logics
                foreach (CLogic lg in m_PersistantUpdateLogics)
                    OnUpdate(lg);
            }

            // PostUpdate runs on every started logic regardless of exclusivity.
            for (int i = 0; i < LogicCount; ++i)
            {
                var logic = m_LogicsListCopy[i];
                if (logic != null)
                {
                    if (logic.m_bStarted)
                    {
                        OnPostUpdate(logic);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // An exception from any update ends the remaining updates for this frame; it is
            // reported through LogError unless shutting down.
            if (!m_bSkipUpdateErrors)
            {
                LogError(e);
            }
        }
    }

    //---------------------------------------------
    public void LogError(Exception e)
    {
        // Every extended listener is asked, since |= does not short-circuit; the error is logged
        // only if none of them reports it handled.
        if (m_bSkipUpdateErrors)
            return;

        bool bMessageProccessed = false;
        for (int i = 0; i < m_Listeners.Count; ++i)
        {
            if (m_Listeners[i] is ILogicExtendedListener)
                bMessageProccessed |= (m_Listeners[i] as ILogicExtendedListener).OnLogicException(e);
        }

        if (!bMessageProccessed)
            CDralaviaDebug.LogError("Unhandled logic error: " + e.ToString(), CDralaviaLogType.WAITING_FOR_MERGE);
    }


    //---------------------------------------------
    public CLogic GetLogic(string _LogicName)
    {
        return GetLogic<CLogic>(_LogicName);
    }

    //---------------------------------------------
    public T GetLogic<T>() where T : CLogic
    {
        // Exact type match only, so a subclass of T is not returned, unlike GetLogics<T>; the
        // lowest matching logic on the stack wins.
        foreach (CLogic logic in m_LogicList)
        {
            if (logic.GetType() == typeof(T))
            {
                return logic as T;
            }
        }
        return null;
    }

    //---------------------------------------------
    public bool IsLogicInCreation<T>() where T : CLogic
    {
        // Looks only at queued ADD and ADD_EXCLUSIVE commands, so it is true only between AddLogic
        // and the next command pass; subclasses of T count.
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Command == CLogicCommand.ECommand.ADD || cmd.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
            {
                if (cmd.Logic.GetType() == typeof(T) || cmd.Logic.GetType().IsSubclassOf(typeof(T)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //---------------------------------------------
    public bool IsLogicInCreation(string _Identifier)
    {
        // Same queued-add check, but by the queued logic's Identifier, whatever its type.
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Command == CLogicCommand.ECommand.ADD || cmd.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
            {
                if (cmd.Logic.Identifier == _Identifier)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //---------------------------------------------
    public bool IsLogicInRemove<T>() where T : CLogic
    {
        // Checks queued REMOVE and REMOVE_SINGLE commands whose logic is T or a subclass.
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Command == CLogicCommand.ECommand.REMOVE || cmd.Command == CLogicCommand.ECommand.REMOVE_SINGLE)
            {
                if (cmd.Logic.GetType() == typeof(T) || cmd.Logic.GetType().IsSubclassOf(typeof(T)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //---------------------------------------------
    public void EnsureLastLogicCommand<T>() where T : CLogic
    {
        //move command of this type to the end
        CLogicCommand c = null;//move to the end, inefficient
        // The last queued command of exact type T, of any command kind, is moved to the end so it
        // is processed after everything queued so far.
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Logic != null && cmd.Logic.GetType() == typeof(T))
            {
                c = cmd;
            }
        }
        if (c != null)
        {
            m_LogicCommands.Remove(c);
            m_LogicCommands.Add(c);
        }
    }

    //---------------------------------------------
    public void RemoveLogicCommandRemove<T>() where T : CLogic
    {
        // Drops only the last queued REMOVE, not REMOVE_SINGLE, whose logic is exactly T.
        CLogicCommand c = null;
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Command == CLogicCommand.ECommand.REMOVE)
            {
                if (cmd.Logic.GetType() == typeof(T))
                {
                    c = cmd;
                }
            }
        }
        if (c != null)
        {
            m_LogicCommands.Remove(c);
        }
    }


    //---------------------------------------------
    public bool RemoveLogicCommand<T>(CLogicCommand.ECommand _command, string _Identifier) where T : CLogic
    {
        // Cancels the last queued command of the given kind for exact type T; a null or empty
        // identifier matches any identifier. Returns whether one was removed.
        CLogicCommand c = null;
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Command == _command)
            {
                if (cmd.Logic.GetType() == typeof(T))
                {
                    //extra check for identifier
                    if (string.IsNullOrEmpty(_Identifier) || cmd.Logic.Identifier == _Identifier)
                    {
                        c = cmd;
                    }
                }
            }
        }
        if (c != null)
        {
            m_LogicCommands.Remove(c);
            return true;
        }
        return false;
    }

    //---------------------------------------------
    public bool RemoveLogicCommand(CLogicCommand.ECommand _command, string _Identifier)
    {
        // Cancels the last queued command of this kind whose logic has the identifier, whatever
        // its type.
        CLogicCommand c = null;
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Command == _command)
            {
                if (cmd.Logic.Identifier == _Identifier)
                {
                    c = cmd;
                }
            }
        }
        if (c != null)
        {
            m_LogicCommands.Remove(c);
            return true;
        }
        return false;
    }

    //---------------------------------------------
    public List<T> GetLogics<T>() where T : CLogic
    {
        // Uses as, so subclasses of T are included, in bottom-to-top order.
        var ret = new List<T>(4);
        foreach (CLogic logic in m_LogicList)
        {
            if (logic as T != null)
            {
                ret.Add(logic as T);
            }
        }
        return ret;
    }

    //---------------------------------------------
    public T GetLogic<T>(string _LogicName) where T : CLogic
    {
        // Matches by ToString; the first logic with that name is returned as T, which gives null
        // if it is of another type even when a later one would fit.
        foreach (CLogic logic in m_LogicList)
        {
            if (logic.ToString() == _LogicName)
            {
                return logic as T;
            }
        }
        return null;
    }

    //---------------------------------------------
    // alias for GetLogicBySceneName
    public CLogic GetLogicBySceneName(string _SceneName)
    {
        return GetLogicBySceneName<CLogic>(_SceneName);
    }

    //---------------------------------------------
    public T GetLogicBySceneName<T>(string _SceneName) where T : CLogic
    {
        // Returns the lowest logic whose Scene equals the name; as T yields null when that logic
        // is not a T.
        foreach (CLogic logic in m_LogicList)
        {
            if (logic.Scene == _SceneName)
            {
                return logic as T;
            }
        }
        return null;
    }

    //---------------------------------------------
    // alias for GetLogicByIdentifier
    public CLogic GetLogicByIdentifier(string _Identifier)
    {
        return GetLogicByIdentifier<CLogic>(_Identifier);
    }

    //---------------------------------------------
    public T GetLogicByIdentifier<T>(string _Identifier) where T : CLogic
    {
        // First match from the bottom, with the same as T behaviour as the scene lookup.
        foreach (CLogic logic in m_LogicList)
        {
            if (logic.Identifier == _Identifier)
            {
                return logic as T;
            }
        }
        return null;
    }

    //---------------------------------------------
    public T AddLogic<T>() where T : CLogic, new()
    {
        return AddLogic<T>(null, false);
    }

    //---------------------------------------------
    public T AddLogic<T>(CLogicParams _Params) where T : CLogic, new()
    {
        return AddLogic<T>(_Params, false);
    }

    //---------------------------------------------
    public T AddLogic<T>(CLogicParams _Params, bool _bExclusive) where T : CLogic, new()
    {
        // While blocked nothing is created or queued and the caller gets null.
        if (m_LogicCommandsBlocked)
        {
            CDralaviaDebug.LogError("AddLogic Blocked " + typeof(T).ToString() + "Exclusive: " + _bExclusive.ToString());
            return null;
        }
        // The object exists from here and gets OnPostConstruct and the ADD notification now, but
        // joins the stack and gets OnParams and OnLoad only when the command is processed next
        // update.
        T newlogic = new T();
        CLogicCommand cmd = new CLogicCommand();
        cmd.Logic = newlogic;
        cmd.Param = _Params;
        cmd.Command = _bExclusive ? CLogicCommand.ECommand.ADD_EXCLUSIVE : CLogicCommand.ECommand.ADD;
        m_LogicCommands.Add(cmd);
        newlogic.OnPostConstruct();

        OnAction(newlogic, EAction.ADD);
        return newlogic;
    }

    //---------------------------------------------
    public CLogic AddLogic(Type logicType, CLogicParams _Params, bool _bExclusive)
    {
        if (m_LogicCommandsBlocked)
        {
            CDralaviaDebug.LogError("AddLogic Blocked " + logicType.ToString() + "Exclusive: " + _bExclusive.ToString());
            return null;
        }

        // as yields null when the type is not a CLogic, and then nothing is queued; CreateInstance
        // needs a public parameterless constructor.
        CLogic newlogic = Activator.CreateInstance(logicType) as CLogic;
        if (newlogic == null)
            return null;

        CLogicCommand cmd = new CLogicCommand();
        cmd.Logic = newlogic;
        cmd.Param = _Params;
        cmd.Command = _bExclusive ? CLogicCommand.ECommand.ADD_EXCLUSIVE : CLogicCommand.ECommand.ADD;
        m_LogicCommands.Add(cmd);
        newlogic.OnPostConstruct();

        OnAction(newlogic, EAction.ADD);
        return newlogic;
    }

    //---------------------------------------------
    public void ProcessCommand(CLogicCommand _Command)
    {
        // When blocked the command is only logged; OnUpdateManager has already taken it off the
        // queue, so it is dropped, not deferred.
        if (!m_LogicCommandsBlocked)
        {
            if (_Command.Command == CLogicCommand.ECommand.ADD || _Command.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
            {
                if (_Command.Logic == null)
                    throw new CLogicCommandException("Trying to create a \"null\"-logic", true);

                // The batch being processed was already cleared from m_LogicCommands, so this only
                // catches the same logic queued again since then.
                foreach (CLogicCommand cmd in m_LogicCommands)
                {
                    if (cmd.Logic == _Command.Logic)
                        throw new CLogicCommandException("Logic: " + _Command.Logic.ToString() + " already in creation!", true);
                }

                // Pushed on top before OnParams and OnLoad, so those callbacks already see the
                // logic on the stack.
                m_LogicList.AddLast(_Command.Logic);

                // onNew and onLoad are processed here!
                _Command.Logic.OnParams(_Command.Param);
                _Command.Logic.OnLoad();

                // set to exclusive operation
                if (_Command.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
                {
                    SetLogicExclusive(_Command.Logic);
                }
            }
            else if (_Command.Command == CLogicCommand.ECommand.REMOVE)
            {
                // A logic that is not yet started or screen-initialized cannot be removed; the
                // non-fatal exception defers this and later commands to the next update.
                if (!_Command.Logic.m_bScreenInit || !_Command.Logic.m_bStarted)
                    throw new CLogicCommandException("Not fully initialized! m_bScreenInit: " + _Command.Logic.m_bScreenInit.ToString() + " m_bStarted: " + _Command.Logic.m_bStarted.ToString(), false);

                // Only clean resources if the removed logic was not exclusive
                // Not sure if this conditions should go here!
                bool bCleanResourcesAfterRemove = true;
                // Checked before iRemoveLogic, which takes the logic out of m_ExclusiveLogics.
                if (m_ExclusiveLogics.Contains(_Command.Logic))
                    bCleanResourcesAfterRemove = false;

                if (!iRemoveLogic(_Command.Logic))
                    throw new CLogicCommandException("Error during iRemoveLogic!", true);

                    // SkipCleanupAfterRemoval also suppresses the collect and unload.
                    if (_Command.Logic.SkipCleanupAfterRemoval)
                        bCleanResourcesAfterRemove = false;

                if (bCleanResourcesAfterRemove)
                {
                    // Drops the command's reference before GC.Collect so the removed logic can be
                    // collected; UnloadUnusedAssets then frees assets nothing references any more.
                    _Command.Logic = null;

                    GC.Collect();
                    Resources.UnloadUnusedAssets();
                }

            }
            else if (_Command.Command == CLogicCommand.ECommand.REMOVE_SINGLE)
            {
                // Same preconditions and cleanup as REMOVE, but only this logic leaves the stack;
                // logics above it stay.
                if (!_Command.Logic.m_bScreenInit || !_Command.Logic.m_bStarted)
                    throw new CLogicCommandException("Not fully initialized! m_bScreenInit: " + _Command.Logic.m_bScreenInit.ToString() + " m_bStarted: " + _Command.Logic.m_bStarted.ToString(), false);

                // Only clean resources if the removed logic was not exclusive
                // Not sure if this conditions should go here!
                bool bCleanResourcesAfterRemove = true;
                if (m_ExclusiveLogics.Contains(_Command.Logic))
                    bCleanResourcesAfterRemove = false;

                if (!iRemoveLogicSingle(_Command.Logic))
                    throw new CLogicCommandException("Error during iRemoveLogicSingle!", true);

                if (_Command.Logic.SkipCleanupAfterRemoval)
                    bCleanResourcesAfterRemove = false;

                if (bCleanResourcesAfterRemove)
                {
                        _Command.Logic = null;

                    GC.Collect();
                    Resources.UnloadUnusedAssets();

                }
            }
            else if (_Command.Command == CLogicCommand.ECommand.REMOVE_ALL)
            {
                //check wether we are still in creation.
                foreach (CLogic logic in m_LogicList)
                {
                    // Every logic on the stack must be started and screen-initialized, otherwise
                    // the whole remove-all waits for another update.
                    if (!logic.m_bScreenInit || !logic.m_bStarted)
                        throw new CLogicCommandException("Not fully initialized yet! m_bScreenInit: " + logic.m_bScreenInit.ToString() + " m_bStarted: " + logic.m_bStarted.ToString(), false);
                }
                iRemoveAllLogics();

                GC.Collect();
                Resources.UnloadUnusedAssets();
            }
            else
            {
                CDralaviaDebug.LogError("Error: unknown command: " + _Command.Command, CDralaviaLogType.WAITING_FOR_MERGE);
            }
        }
        else
        {
            CDralaviaDebug.LogWarning("Warning CLogicManager is blocked. Cannot execute command: " + _Command.Command + " Logic: " + (_Command.Logic == null ? "null" : _Command.Logic.ToString()), CDralaviaLogType.WAITING_FOR_MERGE);
        }
    }

    //---------------------------------------------
    public T AddLogicExclusive<T>() where T : CLogic, new()
    {
        return AddLogic<T>(null, true);
    }

    //---------------------------------------------
    public T AddLogicExclusive<T>(CLogicParams _Params) where T : CLogic, new()
    {
        return AddLogic<T>(_Params, true);
    }


    //---------------------------------------------
    public void SetLogicExclusive(CLogic _Logic)
    {
        // Only records exclusivity; for ADD_EXCLUSIVE, ProcessCommand has already pushed the logic
        // onto m_LogicList, where it gets started.
        m_ExclusiveLogics.AddLast(_Logic);
    }

    //---------------------------------------------
    public T ChangeLogic<T>(Type _oldLogicType) where T : CLogic, new()
    {
        return ChangeLogic<T>(_oldLogicType, null);
    }

    //---------------------------------------------
    public T ChangeLogic<T>(Type _oldLogicType, CLogicParams _newLogicParams) where T : CLogic, new()
    {
        // Both changes are queued, REMOVE for every logic of exactly that type first, so the new
        // logic is pushed after the old ones are gone in the same batch; a deferred removal defers
        // the add with it.
        RemoveLogic(_oldLogicType);
        return AddLogic<T>(_newLogicParams);
    }

    //---------------------------------------------
    public bool RemoveLogicByIdentifier(string _Identifier)
    {
        // Only the first logic with the identifier is queued for removal.
        if (GetLogicByIdentifier(_Identifier) != null)
        {
            RemoveLogic(GetLogicByIdentifier(_Identifier));
            return true;
        }
        return false;
    }

    //---------------------------------------------
    public void RemoveLogic(CLogic _Logic)
    {
        //check if we are already removin this logic...
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            // A logic already queued for REMOVE or REMOVE_SINGLE is not queued twice.
            if (cmd.Logic == _Logic)
            {
                if( cmd.Command == CLogicCommand.ECommand.REMOVE || cmd.Command == CLogicCommand.ECommand.REMOVE_SINGLE )
                {
                    return;
                }
            }
        }

        // Removal waits for the next command pass, which also takes off every logic above this one
        // unless it has m_bOnlyDirectRemove.
        CLogicCommand c = new CLogicCommand();
        c.Logic = _Logic;
        c.Command = CLogicCommand.ECommand.REMOVE;
        m_LogicCommands.Add(c);
    }

    //---------------------------------------------
    public void RemoveSingleLogic(CLogic _Logic)
    {
        //check if we are already removin this logic...
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Logic == _Logic)
            {
                if (cmd.Command == CLogicCommand.ECommand.REMOVE || cmd.Command == CLogicCommand.ECommand.REMOVE_SINGLE)
                {
                    return;
                }
            }
        }

        CLogicCommand c = new CLogicCommand();
        c.Logic = _Logic;
        c.Command = CLogicCommand.ECommand.REMOVE_SINGLE;
        m_LogicCommands.Add(c);
    }

    //---------------------------------------------
    public void RemoveLogicAfter(CLogic _Logic)
    {
        //check if we are already removin this logic...
        foreach (CLogicCommand cmd in m_LogicCommands)
        {
            if (cmd.Logic == _Logic)
            {
                // Only a pending REMOVE of _Logic itself is checked, not one for the logic above
                // it.
                if (cmd.Command == CLogicCommand.ECommand.REMOVE)
                {
                    return;
                }
            }
        }


        // Queues REMOVE for the logic directly above _Logic, which normally clears everything
        // above _Logic while keeping it; an error is logged when _Logic is missing or on top.
        var node = m_LogicList.Find(_Logic);
        if (node != null && node.Next != null)
        {
            CLogicCommand c = new CLogicCommand();
            c.Logic = node.Next.Value;
            c.Command = CLogicCommand.ECommand.REMOVE;
            m_LogicCommands.Add(c);
        }
        else
            CDralaviaDebug.LogError("Did not found logic " + _Logic.Identifier);
    }

    //---------------------------------------------
    // Remove a single logic instance, without removing the linked logic chain if some logic u the chain stops at this logic.
    private bool iRemoveLogicSingle(CLogic _Logic)
    {
        // bError is never set here, so this returns true whenever it completes.
        bool bError = false;

        // check for exclusive removal
        if (m_bRemovingLogic)
        {
            CDralaviaDebug.LogError("You may not remove a logic inside a remove logic call!!!", CDralaviaLogType.WAITING_FOR_MERGE);
        }
        m_bRemovingLogic = true;

        // check whether we really have the logic
        bool bFoundLogic = false;
        foreach (CLogic l in m_LogicList)
        {
            if (l == _Logic)
            {
                bFoundLogic = true;
                break;
            }
        }

        if (bFoundLogic)
        {
            CLogicResult res = null;

            // The parent, the node below, gets OnChildLogicRemoved with this logic's OnRemove
            // result; logics above stay, and the parent becomes their Previous.
            var node = m_LogicList.Find(_Logic);
            if (node != null)
            {
                res = _Logic.OnRemove();
                if (node.Previous != null)
                    node.Previous.Value.OnChildLogicRemoved(res);

                // remove exclusively
                m_ExclusiveLogics.Remove(_Logic);
                m_LogicList.Remove(_Logic);

                // OnEnd and the END notification come after the logic is off both lists.
                _Logic.OnEnd();
                OnAction(_Logic, EAction.END);
            }

        }

        m_bRemovingLogic = false;
        if (bError)
            return false;
        return true;
    }


    //---------------------------------------------
    private bool iRemoveLogic(CLogic _Logic)
    {
        bool bError = false;

        // check for exclusive removal
        if (m_bRemovingLogic)
        {
            CDralaviaDebug.LogError("You may not remove a logic inside a remove logic call!!!", CDralaviaLogType.WAITING_FOR_MERGE);
        }
        m_bRemovingLogic = true;

        // check whether we really have the logic
        bool bFoundLogic = false;
        foreach (CLogic l in m_LogicList)
        {
            if (l == _Logic)
            {
                bFoundLogic = true;
                break;
            }
        }

        if (bFoundLogic)
        {
            // Nodes are collected top-down and unlinked only after the walk, so Previous links
            // stay valid while callbacks run.
            LinkedList<LinkedListNode<CLogic>> removed_logics = new LinkedList<LinkedListNode<CLogic>>();

            CLogicResult res = null;
            // Walks from the top down to _Logic. Example with stack A, B, C and target B:
            // C.OnRemove, B.OnChildLogicRemoved(result), B.OnRemove,
            // A.OnChildLogicRemoved(result); then C and B are unlinked and get OnEnd in that
            // order.
            for (var node = m_LogicList.Last; node != null; node = node.Previous)
            {
                if (node.Value != _Logic)
                {
                    // With m_bOnlyDirectRemove on the target, logics above it are skipped and stay
                    // on the stack.
                    if (!_Logic.m_bOnlyDirectRemove)
                    {
                        // Are we trying to remove a logic that is in creation/nonexistent, while one of its predecessos still does not exist? 
                        if (!node.Value.m_bScreenInit)
                        {
                            // A logic above the target that is not screen-initialized stops the
                            // walk; nodes already collected are still removed below, and the false
                            // result makes ProcessCommand throw a fatal error.
                            bError = true;
                            break;
                        }

                        res = node.Value.OnRemove();
                        if (node.Previous != null)
                            node.Previous.Value.OnChildLogicRemoved(res);
                        // put the logic on the list of to-remove logics
                        removed_logics.AddLast(node);
                    }
                }
                else
                {
                    res = node.Value.OnRemove();
                    if (node.Previous != null)
                        node.Previous.Value.OnChildLogicRemoved(res);
                    //put the logic on the list of to-remove logics
                    removed_logics.AddLast(node);

                    break;
                }
            }

            foreach (LinkedListNode<CLogic> node in removed_logics)
            {
                //remove exclusively
                m_ExclusiveLogics.Remove(node.Value);
                m_LogicList.Remove(node);

                node.Value.OnEnd();
                OnAction(node.Value, EAction.END);
            }
        }

        m_bRemovingLogic = false;
        if (bError)
            return false;
        return true;
    }

    //---------------------------------------------
    public void RemoveLogic(Type _logicType)
    {
        // RemoveLogic only queues commands, so the stack does not change while this foreach runs;
        // every logic of exactly this type is queued.
        foreach (CLogic logic in m_LogicList)
        {
            if (logic.GetType() == _logicType)
            {
                RemoveLogic(logic);
            }
        }
    }

    //---------------------------------------------
    public void RemoveLogicAfter(Type _logicType)
    {
        // Uses the lowest logic of exactly this type.
        foreach (CLogic logic in m_LogicList)
        {
            if (logic.GetType() == _logicType)
            {
                RemoveLogicAfter(logic);
                return;
            }
        }
        CDralaviaDebug.LogError("Did not found logic " + _logicType);
    }

    //---------------------------------------------
    public void RemoveAllLogics()
    {
        // Logic is null here; the REMOVE_ALL handler walks the stack instead of using it.
        CLogicCommand c = new CLogicCommand();
        c.Logic = null;
        c.Command = CLogicCommand.ECommand.REMOVE_ALL;

        m_LogicCommands.Add(c);
    }

    //---------------------------------------------
    private void iRemoveAllLogics()
    {
        if (m_bRemovingLogic)
        {
            CDralaviaDebug.LogError("You may not nest a remove-logic call inside a remove logic call!!!", CDralaviaLogType.WAITING_FOR_MERGE);
        }

        m_bRemovingLogic = true;

        // remove logics from last to first
        CLogicResult res = null;
        // OnRemove runs top-down, each parent told of its child's result; both lists are cleared
        // before any OnEnd, so OnEnd callbacks see an empty stack.
        List<CLogic> toRemove = new List<CLogic>(m_LogicList.Count);
        for (var node = m_LogicList.Last; node != null; node = node.Previous)
        {
                res = node.Value.OnRemove();
                if (node.Previous != null)
                    node.Previous.Value.OnChildLogicRemoved(res);
                toRemove.Add(node.Value);
        }

        m_LogicList.Clear();
        m_ExclusiveLogics.Clear();
        // OnEnd runs top to bottom; an exception from one logic is logged and the rest still end.
        for (int i = 0; i < toRemove.Count; ++i)
        {
            try
            {
                toRemove[i].OnEnd();
            } catch (Exception e)
            {
                CDralaviaDebug.LogError(e.ToString());
            }
            OnAction(toRemove[i], EAction.END);
        }
        OnAction(null, EAction.ENDALL);

        // Clears depth and color buffers to gray.
        GL.Clear(true, true, Color.gray);

        m_bRemovingLogic = false;
    }

    //--------------------------------------------
    public CLogic GetParentLogic(CLogic _Logic)
    {
        // we search for the logic from the back (since it has more chances to be a higher layer logic)
        for (var node = m_LogicList.Last; node != null; node = node.Previous)
        {
            if (_Logic == node.Value)
            {
                // if we found the logic and the logic is not the bottom one -> we found
                if (node.Previous != null)
                {
                    return node.Previous.Value;
                }
                return null; // we found the logic but the logic is the lowest -> return null
            }
        }

        //we did not find the logic at all
        return null;
    }

    //----------------------------------------------
    // Block the controller from executing commands, effectively freezing all logic processing
    public void BlockManager(bool _bBlock)
    {
        CDralaviaDebug.LogWarning("CLogicManager block state: " + _bBlock.ToString());
        // Blocking stops AddLogic and command processing but not updates; Remove calls still queue
        // commands, which are dropped if processed while blocked.
        m_LogicCommandsBlocked = _bBlock;
    }

    //------------------------------------------------------------------------------
    // search for the logic starting at the bottom of the stack
    // bottom logics of the stack will get pos 0, next the next, ...
    // so lower pos means, the logic is currently on the bottom
    // -1 means not found
    internal int GetLogicStackPosition(CLogic _Logic)
    {
        int iCurr = 0;
        foreach (CLogic logic in m_LogicList)
        {
            if (logic == _Logic)
                return iCurr;
            ++iCurr;
        }
        return -1;
    }
}
