/*
 * Drives an arena unit's view: health, attacks, damage, healing, modifiers and idle animation, on
 * top of the path-moving base class. An attack goes through InvokeHostileAction. If the hit would
 * kill the target, the target first runs its about-to-die game action, and then the matching
 * action handler plays. Incoming damage and new modifiers are first offered as game actions, which
 * pass through the special attack behaviour and then the modification manager, and whose result
 * can skip them. Awake collects child listeners and handlers and starts the idle timer, Start
 * finishes wiring the animator and renderer, and OnDestroy undoes those subscriptions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game;
using Game.Arena;
using Game.Data;
using Data.Arena;
using Game.Sound;
using UnityEngine;
using Assets.GameScripts.Helpers.ExtensionMethods;
using static Game.CTypes;

public abstract class ConcreteEntityUnit : ConcreteEntityPathMover
{
    /// <summary>
    /// Maps each action type to the handler that plays it; filled from child components in Awake,
    /// with a later component of the same type replacing an earlier one.
    /// </summary>
    private Dictionary<EUnitActionType, CActionHandlerUnit> m_actionHandlers = new Dictionary<EUnitActionType, CActionHandlerUnit>();
    public event Action<int> OnHealthChanged;
    public event Action OnModificationsChanged;
    public event Action OnDestroyed;

    /// <summary>
    /// Raises OnHealthChanged with a delta of 0, so listeners refresh without a real health change.
    /// </summary>
    protected void NotifyHealthChange()
    {
        OnHealthChanged.InvokeIfNotNull(0);
    }

    public abstract EUnitType UnitType { get; }

    /// <summary>
    /// Target value for the animator's idle blend parameter, approached gradually each frame in
    /// Update.
    /// </summary>
    public float m_targetIdleBlendValue;

    private bool m_specialIdleActive;
    /// <summary>
    /// Hash of the "IdleBlend" animator parameter, shared by all units; 0 means not yet computed.
    /// </summary>
    protected static int s_idleBlendParameter = 0;
    /// <summary>
    /// Pool for random idle picks: 0 appears twice, so a plain idle is twice as likely as the 0.5
    /// blend.
    /// </summary>
    private static float[] s_idleBlendValues = {0f, 0f, 0.5f};
    private static float s_speciallIdleBlendValue = 1f;

    protected readonly CUnitModificationManager ModificationManager = new CUnitModificationManager();
    private CPluginModificationListener[] m_modificationListeners;
    private CPluginGameActionListener[] m_gameActionListeners;
    private CPluginAnimationEventListener[] m_animationActionListeners;
    private CAnimationActionEventDelegate m_animationActionDelegate;

    private CTimerManager.STimer m_idleTimer;

    private int m_hp;

    public CCreatureData CreatureConfig { get; set; }
    public EFaction Faction { get; set; }
    public int OwnerId { get; set; }
    public virtual int MaxHp => CreatureConfig.m_health;
    public int MinAttackRange => CreatureConfig.m_minAttackRange;
    public int MaxAttackRange => CreatureConfig.m_attackRange;

    public int GetModifierBaseValueSum(EModificationFlags _modification)
    {
        return ModificationManager.GetModifierValueSum(_modification);
    }

    /// <summary>
    /// Configured damage plus attack boosts minus attack reductions, never below 0; e.g. damage 5,
    /// boost 3, reduce 10 gives max(0, -2) = 0.
    /// </summary>
    public int DamageValue
    {
        get
        {
            // attack modifiers
            int attackBoost = GetModifierBaseValueSum(EModificationFlags.ATTACK_BOOST);
            int attackReduce = GetModifierBaseValueSum(EModificationFlags.ATTACK_REDUCE);

            return Math.Max(0, CreatureConfig.m_damage + attackBoost - attackReduce);
        }
    }

    protected override bool InConstitutionToWalk => !IsDead;

    public CUnitSpecialAttackBehaviour SpecialAttackBehaviour { get; set; }

    public STargetDesc AsTarget
    {
        get
        {
            var target = new STargetDesc();
            target.SetEntity(this);
            return target;
        }
    }

    protected ConcreteEntityUnit()
    {
    }

    public int Hp
    {
        get { return m_hp; }
        // Clamps to the range 0 to MaxHp and reports the actual change; e.g. Hp 3, MaxHp 10, set
        // to -4 stores 0 and raises OnHealthChanged(-3).
        set
        {
            var prevHealth = m_hp;
            m_hp = Mathf.Clamp(value, 0, MaxHp);
            OnHealthChanged.InvokeIfNotNull(m_hp - prevHealth);
        }
    }

    public virtual int DisplayedHp => Hp;
    public virtual int DisplayedMaxHp => MaxHp;
    public bool IsPlayerUnit => OwnerId == Constants.PLAYER_ID;
    public bool ReadyForTurn => !IsDead;
    public bool IsDead => Hp <= 0;
    public bool IsFaker => this is ConcreteEntityFakerUnit;

    /// <summary>
    /// Move range from config plus the summed MOVE_BOOST modifiers.
    /// </summary>
    public virtual int GetStepRange() { return CreatureConfig.m_moveRange + GetModifierBaseValueSum(EModificationFlags.MOVE_BOOST); }

    public override bool IsShown()
    {
        if (!m_renderer)
            return false;
        return m_renderer.enabled;
    }
    /// <summary>
    /// Does nothing without a main renderer; otherwise toggles every child renderer and animator
    /// along with it.
    /// </summary>
    public void Show(bool _show)
    {
        if (!m_renderer)
            return;
        m_renderer.enabled = _show;

        GetComponentsInChildren<Renderer>().ForEach(_renderer => _renderer.enabled = _show);
        GetComponentsInChildren<Animator>().ForEach(_animator => _animator.enabled = _show);
    }

    /// <summary>
    /// Only the instant case does work here: it snaps rotation to the direction the new data
    /// provides, unless that direction is None, and then runs the callback. Data without a
    /// direction returns before the callback.
    /// </summary>
    protected override void HandleStateChange(Data.Arena.EntityBase _newData, bool _instant = false, Action _onStateChanged = null)
    {
        if (_instant)
        {
            var directionProvider = _newData as Data.Arena.IDirectionProvider;
            if (directionProvider == null)
                return;

            var _direction = directionProvider.GetDirection();
            if (_direction != Data.Arena.EDirection.None)
                transform.rotation = _direction.ConvertToRotation();

            _onStateChanged.InvokeIfNotNull();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_modificationListeners = GetComponentsInChildren<CPluginModificationListener>();
        m_gameActionListeners = GetComponentsInChildren<CPluginGameActionListener>();

        // Computes the parameter hash only once for all units, using 0 as the not-yet-set marker.
        if (s_idleBlendParameter == 0)
            s_idleBlendParameter = Animator.StringToHash("IdleBlend");

        var handlers = GetComponentsInChildren<CActionHandlerUnit>();
        foreach (CActionHandlerUnit _handler in handlers)
        {
            m_actionHandlers[_handler.m_actionType] = _handler;
        }

        // The first idle variation fires after a random 1 to 4 seconds (the int Range excludes 5),
        // so units don't change idle in step.
        m_idleTimer = CTimerManager.Instance.AddTimer(string.Empty, UnityEngine.Random.Range(1,5), OnIdleAdjust);
    }

    protected override void Start()
    {
        base.Start();
        // The decal shows the enemy look for every unit not owned by the player.
        GetComponentInChildren<CUnitDecal>().Initialize(!IsPlayerUnit);

        // Ensures a BASE attack handler always exists, creating one on the animator if no child
        // supplied it.
        TryAddDummyActionHandler(EUnitActionType.BASE);

        m_animationActionListeners = GetComponentsInChildren<CPluginAnimationEventListener>();

        GetComponentsInChildren<IRendererInjection>().ForEach(_target => _target.Renderer = m_renderer);

        m_animationActionDelegate = m_animator.gameObject.GetOrAddComponent<CAnimationActionEventDelegate>();
        m_animationActionDelegate.OnAnimationActionReceived += OnAnimationActionReceived;

        // Subscribes, then fires once so OnModificationsChanged listeners get the initial state.
        ModificationManager.OnModificationsChanged += OnModificationsChangedInternal;
        OnModificationsChangedInternal();
    }

    private void OnModificationsChangedInternal()
    {
        OnModificationsChanged.InvokeIfNotNull();
    }

    /// <summary>
    /// Forwards animation events to every listener except those on the animator's own GameObject.
    /// </summary>
    private void OnAnimationActionReceived(string _actionId)
    {
        foreach (var listener in m_animationActionListeners)
        {
            if (m_animator.gameObject != listener.gameObject)
            {
                listener.Action(_actionId);
            }
        }
    }

    private void TryAddDummyActionHandler(EUnitActionType _type)
    {
        // Only adds a handler when none is registered for the type and an animator exists to drive
        // it.
        if (!m_actionHandlers.ContainsKey(_type) && m_animator)
        {
            var handler = m_animator.gameObject.AddComponent<CActionHandlerUnit>();
            handler.m_animator = m_animator;
            handler.m_actionType = _type;

            if (_type == EUnitActionType.BASE)
            {
                // A dummy BASE handler completes when the "Hit" animation action arrives.
                handler.m_completionOnActionId = "Hit";
            }

            m_actionHandlers[_type] = handler;

            "Fallback to dummy action handler for {0} {1}. Consider adding it manually.".ReplaceTags(name, _type).LogWarning();
        }
    }

    /// <summary>
    /// With no handler for the action, the callback runs at once, so callers are never left
    /// waiting; only a missing BASE handler is logged as an error.
    /// </summary>
    private void InvokeActionHandler(EUnitActionType _action, Action _callBack, STargetDesc _targetData)
    {
        if (!m_actionHandlers.ContainsKey(_action))
        {
            if (_action == EUnitActionType.BASE)
            {
                "No action handler defined for {0}. Fallback: instant complete".ReplaceTag(_action).LogError();
            }

            _callBack.Invoke();
            return;
        }

        m_actionHandlers[_action].Invoke(_callBack, _targetData);
    }

    internal void DoBaseAttack(STargetDesc _targetData, Action _onComplete, int _rawDamageValue)
    {
        InvokeHostileAction(EUnitActionType.BASE, _onComplete, _targetData, _rawDamageValue);
    }

    internal void DoSpecialAttack(STargetDesc _targetData, Action _onComplete, int _rawDamageValue)
    {
        InvokeHostileAction(EUnitActionType.SPECIAL, _onComplete, _targetData, _rawDamageValue);
    }

    private void InvokeHostileAction(EUnitActionType _action, Action _callBack, STargetDesc _targetData, int _rawDamageValue = 0)
    {
        // Lethal check: a target with 4 Hp and 1 armor hit for 6 takes min(6 - 1, 4) = 4 and ends
        // at 0, so its UNIT_ABOUT_TO_DIE action runs before the attack animation starts.
        if (_rawDamageValue > 0 && _targetData.TargetEntityInstance)
        {
            var targetUnit = _targetData.TargetEntityInstance as ConcreteEntityUnit;
            if (targetUnit && targetUnit.GetHpAfterAttackValue(_rawDamageValue) <= 0)
            {
                targetUnit.ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_DIE, _res => InvokeActionHandler(_action, _callBack, _targetData));
                return;
            }
        }

        InvokeActionHandler(_action, _callBack, _targetData);
    }

    /// <summary>
    /// The special attack behaviour sees the action first, and the modification manager runs in its
    /// continuation and delivers the result to the callback. Listeners are notified right after
    /// dispatch, without waiting for that callback.
    /// </summary>
    public virtual void ProcessGameAction(ERequestedGameAction _action, Action<ERequestedGameActionResults> _callBack, SGameActionPayload _payload = default(SGameActionPayload))
    {
        SpecialAttackBehaviour.ProcessGameAction(_action, () =>
        {
            ModificationManager.ProcessGameAction(_action, _callBack, _payload);
        });

        NotifyGameActionListeners(_action);
    }

    /// <summary>
    /// When the condition is false, the callback still runs with NONE, so callers can chain on it
    /// either way.
    /// </summary>
    public void ProcessGameActionIf(bool _condition, ERequestedGameAction _action, Action<ERequestedGameActionResults> _callBack, SGameActionPayload _payload = default(SGameActionPayload))
    {
        if (_condition)
        {
            ProcessGameAction(_action, _callBack, _payload);
        }
        else
        {
            _callBack.Invoke(ERequestedGameActionResults.NONE);
            return;
        }
    }

    public void NotifyModificationListeners(EModificationFlags _modification, bool _added)
    {
        if (m_modificationListeners == null)
            return;

        foreach (CPluginModificationListener _listener in m_modificationListeners)
        {
            if (_added)
            {
                _listener.OnModificationApplied(_modification);
            }
            else
            {
                _listener.OnModificationRemoved(_modification);
            }
        }
    }

    private void NotifyGameActionListeners(ERequestedGameAction _action)
    {
        if (m_gameActionListeners == null)
            return;

        foreach (CPluginGameActionListener _listener in m_gameActionListeners)
        {
            _listener.OnGameActionProcessed(_action);
        }
    }

    public bool HasAnyModificationOfSource(EModifierSource _source)
    {
        return ModificationManager.HasAnyModificationOfSource(_source);
    }

    /// <summary>
    /// A non-NONE modification is refused while the unit already holds one from the
    /// BLOCK_ALL_MODIFIERS source; every other case is decided by the modification manager.
    /// </summary>
    public bool CanUnitReceiveModifier(EModificationFlags _modification, EModifierSource _source)
    {
        if (_modification != EModificationFlags.NONE)
        { 
            if(_source == EModifierSource.BLOCK_ALL_MODIFIERS)
            { 
                if (ModificationManager.HasAnyModificationOfSource(_source))
                    return false;
            }
        }
        
        return ModificationManager.CanUnitReceiveModifier(_modification);
    }

    public void BindModification(CUnitModification _modification)
    {
        // Offers the modifier as a game action first; a SKIP_GAME_ACTION result drops it without
        // binding or notifying listeners.
        ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_MODIFIER, (_result) =>
        {
            if (_result == ERequestedGameActionResults.SKIP_GAME_ACTION)
                return;

            ModificationManager.BindModification(_modification);
            NotifyModificationListeners(_modification.ModificationFlags, true);
        }, new SGameActionPayload {Modification = _modification.ModificationFlags});
    }

    public void UnbindModification(CUnitModification _modification)
    {
        ModificationManager.UnbindModification(_modification);
        NotifyModificationListeners(_modification.ModificationFlags, false);
    }

    public bool HasModificationFlag(EModificationFlags _flag)
    {
        return ModificationManager.HasModificationFlag(_flag);
    }

    public void CopyModificationsTo(ConcreteEntityUnit _targetUnit)
    {
        ModificationManager.CopyModificationsTo(_targetUnit);
    }

    /// <summary>
    /// Damage runs as a game action, so the unit's behaviours can skip it. When the sequence ends,
    /// the source unit, if any, processes UNIT_DID_ATTACK before the caller's _onComplete runs.
    /// </summary>
    public void ApplyDamage(int _dmgVal, Action _onComplete, ConcreteEntityUnit _sourceUnit, EDamageSource _damageSource = EDamageSource.UNSPECIFIED)
    {
        var onCompleteInternal = new Action(() =>
        {
            if (_sourceUnit)
            {
                _sourceUnit.ProcessGameAction(ERequestedGameAction.UNIT_DID_ATTACK,
                    _result =>
                    {
                        _onComplete.Invoke();
                    });


                return;
            }

            _onComplete.Invoke();
        });

        ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_DAMAGE, _result =>
        {
            if (_result.HasFlag(ERequestedGameActionResults.SKIP_GAME_ACTION))
            {
                // A skipped hit shows the whole raw value as blocked and completes after the same
                // 1.2 s delay as a fully blocked hit.
                this.ShowHealthIndicator(0, _dmgVal);
                onCompleteInternal.InvokeDelayed(1.2f);
                return;
            }

            int blockedDmg;
            int finalDmg = GetModifiedDamage(_dmgVal, out blockedDmg, _damageSource);
            Hp = Hp - finalDmg;

            if (finalDmg <= 0)
            {
                this.ShowHealthIndicator(0, blockedDmg);
                onCompleteInternal.InvokeDelayed(1.2f);
                return;
            }

            // A fossilized unit only shakes, even at 0 Hp, so no death action is requested for it
            // here.
            if (!ModificationManager.HasModificationFlag(EModificationFlags.FOSSILIZED))
            {
                if (IsDead)
                {
                    CArenaSession.Instance.ActionController.RequestDeathAction(this).Process(onCompleteInternal);
                }
                else
                {
                    SetAnimTrigger("GetHit", "GetHit", onCompleteInternal);
                }

            }
            else
            {
                // For the fossilized case, the shake's end finishes the damage sequence in place
                // of the hit animation.
                var punchRot = new Vector3(3f, 3f, 3f);
                transform.DOPunchRotation(punchRot, 0.5f, 10, 1.0f).OnComplete(() =>
                    onCompleteInternal.Invoke()
                );
            }

            // Runs right after the death, hit or shake step has been started, without waiting for
            // it; a negative value means health lost.
            this.ShowHealthIndicator(-finalDmg, blockedDmg);
        });
    }

    /// <summary>
    /// Order: SHIELDED cancels everything, with nothing counted as blocked. Then armor absorbs the
    /// hit unless it is damage over time, and the result is capped at current Hp. E.g. armor 3 and
    /// damage 5 gives 3 blocked and 2 dealt; damage 2 gives 2 blocked and 0 dealt; at 1 Hp, 2
    /// damage becomes 1.
    /// </summary>
    public int GetModifiedDamage(int _damageVal, out int _blockedDmg, EDamageSource _damageSource = EDamageSource.UNSPECIFIED)
    {
        _blockedDmg = 0;

        if (ModificationManager.HasModificationFlag(EModificationFlags.SHIELDED))
            return 0;

        if (_damageSource != EDamageSource.DOT)
        {
            _blockedDmg = Mathf.Min(CreatureConfig.m_armor, _damageVal);
            _damageVal = Mathf.Max(0, _damageVal - CreatureConfig.m_armor);
        }

        if (Hp < _damageVal)
        {
            _damageVal = Hp;
        }

        return _damageVal;
    }

    /// <summary>
    /// Uses the default damage source, so armor counts; the Hp cap in GetModifiedDamage keeps the
    /// result at 0 or above.
    /// </summary>
    public int GetHpAfterAttackValue(int _damageVal)
    {
        int blockedDmg;
        return Hp - GetModifiedDamage(_damageVal, out blockedDmg);
    }

    internal void ApplyHeal(int _healVal, Action _onComplete = null)
    {
        // The Hp setter clamps at MaxHp, but the indicator still shows the requested heal value.
        Hp += _healVal;
        this.ShowHealthIndicator(_healVal, 0, _onComplete);
        NotifyModificationListeners(EModificationFlags.HEAL, true);
    }

    /// <summary>
    /// Sound follows the value: negative plays a hit, zero with blocked damage plays a block,
    /// positive plays a heal. The indicator grows from 0.1 to full scale over 0.6 s and rises 2
    /// units over 1 s. It then dispatches BLOCKED_DAMAGE if anything was blocked, destroys itself
    /// and runs _onComplete.
    /// </summary>
    private void ShowHealthIndicator(int _value, int _blockedDmg, Action _onComplete = null)
    {
        var indicator = GameObjectExtensions.Instantiate(CGlobalAssetsProvider.Instance.m_damageIndicator, null);

        if (_value < 0)
            CSoundManager.PlaySfx("sfx_cre_universal_hit", false);
        if (_value == 0 && _blockedDmg > 0)
            CSoundManager.PlaySfx("sfx_cre_universal_target_block", false);
        if (_value > 0)
            CSoundManager.PlaySfx("sfx_cre_universal_target_heal", false);

        indicator.Set(_value, _blockedDmg);
        indicator.transform.position = transform.position;
        indicator.transform.localScale = Vector3.one * 0.1f;
        indicator.transform.DOScale(Vector3.one, 0.6f);
        indicator.transform.DOMoveY(2f, 1f).SetRelative().OnComplete(() =>
        {
            if (_blockedDmg > 0)
                INGAME_EVENT.BLOCKED_DAMAGE.Dispatch();

            GameObjectExtensions.Destroy(indicator.gameObject);
            _onComplete.InvokeIfNotNull();
        });
    }

    /// <summary>
    /// Picks a new random idle only while special idle is off, then reschedules itself after 5 to 9
    /// seconds.
    /// </summary>
    private void OnIdleAdjust(CTimerManager.STimer _timer)
    {
        if (!m_specialIdleActive)
            m_targetIdleBlendValue = s_idleBlendValues.GetRandom();
        _timer.RepeatAfterSeconds(UnityEngine.Random.Range(5, 10));
    }

    protected virtual void Update()
    {
        // Damped over 0.1 s so idle changes blend smoothly instead of jumping.
        m_animator.SetFloat(s_idleBlendParameter, m_targetIdleBlendValue, 0.1f, Time.deltaTime);
    }

    /// <summary>
    /// Special idle pins the blend at 1 and stops random picks; turning it off returns to 0 until
    /// the next timer pick.
    /// </summary>
    public void SetIdleMode(bool _specialIdle)
    {
        m_specialIdleActive = _specialIdle;
        m_targetIdleBlendValue = _specialIdle ? 1 : 0;
    }

    /// <summary>
    /// Set on application quit so OnDestroy skips cleanup that touches other objects during
    /// shutdown.
    /// </summary>
    private bool m_quitting;
    private void OnApplicationQuit()
    {
        m_quitting = true;
    }

    /// <summary>
    /// Tells the special attack behaviour and the modification manager that the unit died, with no
    /// callback, before the base destruction.
    /// </summary>
    public override void DestroyYourSelf()
    {
        SpecialAttackBehaviour.ProcessGameAction(ERequestedGameAction.UNIT_DIED, null);
        ModificationManager.ProcessGameAction(ERequestedGameAction.UNIT_DIED, null);
        base.DestroyYourSelf();
    }

    /// <summary>
    /// Removes the idle timer and event subscriptions, unregisters from an active session and then
    /// raises OnDestroyed; all of it is skipped while the application quits.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_quitting)
            return;

        if (CTimerManager.Instance != null)
            CTimerManager.Instance.RemoveTimer(m_idleTimer);

        if (m_animationActionDelegate)
        {
            m_animationActionDelegate.OnAnimationActionReceived -= OnAnimationActionReceived;
        }

        ModificationManager.OnModificationsChanged -= OnModificationsChangedInternal;

        if (CArenaSession.IsSessionActive) 
            CArenaSession.Instance.UnitController.UnregisterUnit(this, true);
        OnDestroyed.InvokeIfNotNull();
    }

    public virtual string GetDisplayedId()
    {
        return m_staticData.m_entityId;
    }

    protected override float MoveSpeed { get { return CreatureConfig.m_moveSpeed; } }
}
