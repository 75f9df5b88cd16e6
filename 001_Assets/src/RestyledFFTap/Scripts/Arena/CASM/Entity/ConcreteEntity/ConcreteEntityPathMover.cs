/*
 * Moves a grid-based arena entity with DOTween and sets its Animator's "Walk" flag while it moves.
 * MoveAlongPath first turns the entity toward the path's first tile through RotateTowards. It then
 * starts a speed-based path tween that ends in TryNotifyPathComplete. The destination callback,
 * the cached path, the tweener and the paused and at-destination flags are shared between
 * MoveAlongPath, PauseMovement, ResumeMovement and TryNotifyPathComplete, so a pause holds back
 * the arrival callback until ResumeMovement delivers it. Other helpers snap, tween or teleport the
 * entity to a tile, and they forward animator calls only when an animator exists.
 */
using UnityEngine;

using DG.Tweening;

using Game;
using Game.Arena;

using Data.Arena;

using System;

public abstract class ConcreteEntityPathMover : ConcreteEntity
{
    /// <summary>
    /// If this is left unassigned, Start takes it from the children and passes it to each
    /// animator-based plugin found below this object.
    /// </summary>
    public Animator m_animator;

    /// <summary>
    /// Created only after the initial turn toward the path finishes, so it is null until the first
    /// MoveAlongPath rotation completes.
    /// </summary>
    private Tweener m_moveTweener;

    /// <summary>
    /// Runs at most once per path and is then cleared; while movement is paused it is kept for
    /// ResumeMovement.
    /// </summary>
    private Action m_destinationCallBack;

    private bool m_movementPaused;

    private bool m_isAtDestination;

    /// <summary>
    /// Its last coordinate is what the grid position snaps to when the path tween completes.
    /// </summary>
    private SGridPath m_cachedPath; //cache for pause

    override protected void Start()
    {
        base.Start();

        if (!m_animator)
        {
            m_animator = GetComponentInChildren<Animator>();
        }

        foreach (CAnimatorBasedEntityPlugin plugin in
            GetComponentsInChildren<CAnimatorBasedEntityPlugin>())
        {
            plugin.m_animator = m_animator;
        }
    }

    /// <summary>
    /// The target's height is replaced by the entity's own, so the turn happens only around the
    /// vertical axis. If the entity already faces the target, the callback runs at once. Otherwise
    /// it runs after a speed-based turn at 180 degrees per second, with Walk set during the turn;
    /// for example, a 90-degree turn takes 0.5 s.
    /// </summary>
    public void RotateTowards(SGridCoord _coord, Action _callBack)
    {
        Vector3 worldPos = _coord.ToWorldPos();
        worldPos.y = transform.position.y;
        Quaternion rot = Quaternion.LookRotation(worldPos - transform.position, Vector3.up);

        // dest rotation == current rotation -> skip
        if (Mathf.Abs(Quaternion.Angle(transform.rotation, rot)) <= Mathf.Epsilon)
        {
            _callBack();
            return;
        }

        SetAnimBool("Walk", true);

        transform.DOLookAt(worldPos, 180f, AxisConstraint.Y).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
        {
            SetAnimBool("Walk", false);
            _callBack();
        });
    }

    /// <summary>
    /// This is the instant counterpart of RotateTowards; an invalid coordinate leaves the rotation
    /// unchanged.
    /// </summary>
    public void LookAt(SGridCoord _coord)
    {
        if (!_coord.IsValid)    
        {
            return;
        }
        Vector3 worldPos = _coord.ToWorldPos();
        worldPos.y = transform.position.y;

        Quaternion rot = Quaternion.LookRotation(worldPos - transform.position, Vector3.up);

        transform.rotation = rot;
    }

    /// <summary>
    /// The destination callback fires after the entity has turned and walked the whole path. The
    /// optional waypoint callback receives each waypoint index the tween reports.
    /// </summary>
    public void MoveAlongPath(SGridPath _path, Action _callBack, Action<int> _waypointCallBack = null)
    {
        CDralaviaDebug.Assert(InConstitutionToWalk, "Entity not able to walk");

        m_destinationCallBack = _callBack;
        m_isAtDestination = false;

        m_cachedPath = _path;
        m_movementPaused = false;

        RotateTowards(_path.First, ()=>
        {
            SetAnimBool("Walk", true);

            // SetSpeedBased makes MoveSpeed a rate in world units per second, so a path twice as
            // long takes twice as long.
            m_moveTweener = transform.DOPath(_path.ToWorldPosPath(), MoveSpeed)
                .SetSpeedBased()
                .SetLookAt(0.03f) // see: https://gamedev.stackexchange.com/questions/84748/dotween-tween-path-not-working-properly
                .SetEase(Ease.Linear);

            m_moveTweener.OnComplete(TryNotifyPathComplete);
            m_moveTweener.OnWaypointChange((int _idx) =>
            {
                if (_waypointCallBack != null)
                {
                    _waypointCallBack(_idx);
                }
            });
        });
    }

    /// <summary>
    /// Snaps the logical grid position to the last path tile and records arrival. While paused,
    /// clearing Walk and firing the callback are left to ResumeMovement.
    /// </summary>
    private void TryNotifyPathComplete()
    {
        AdjustGridPosition(m_cachedPath.Last);

        m_isAtDestination = true;

        if (!m_movementPaused)
        {
            SetAnimBool("Walk", false);

            m_destinationCallBack.InvokeIfNotNull();
            m_destinationCallBack = null;
        }
    }

    /// <summary>
    /// Behaves exactly like a pause: the tween and the stored callback remain, so ResumeMovement
    /// can still continue the walk.
    /// </summary>
    public void CancelMovement()
    {
        PauseMovement();
    }

    public void PauseMovement()
    {
        if (m_movementPaused)
        {
            return;
        }
        // The grid position follows the tile under the entity's current world position, so the
        // logical position matches where it stopped mid-path. The early return above keeps
        // repeated pauses from snapping again.
        AdjustGridPosition(ArenaGridHelper.GetTileByWorldPos(transform.position));
        m_movementPaused = true;
        if (m_moveTweener != null)
        {
            m_moveTweener.Pause();
        }

        SetAnimBool("Walk", false);
    }

    /// <summary>
    /// Returns true when it delivered a pending arrival or restarted an unfinished tween. Returns
    /// false when there is no tween to resume, the tween has already completed, or the entity
    /// cannot walk.
    /// </summary>
    public bool ResumeMovement()
    {
        m_movementPaused = false;

        // Path done
        if (m_isAtDestination)
        {
            TryNotifyPathComplete();
            return true;
        }// resume walking
        else if (InConstitutionToWalk && m_moveTweener != null && !m_moveTweener.IsComplete())
        {
            CArenaSession.Instance.UIController.FocusMovingTarget(this);
            m_moveTweener.Play();

            SetAnimBool("Walk", true);
            return true;
        }
        return false;
    }

    public void MoveToTileStraight(SGridCoord _coord, Action _callBack, float _duration = 1f)
    {
        // The logical grid position changes at the start, before the move finishes. The move runs
        // for a fixed duration and is not speed-based.
        AdjustGridPosition(_coord);
        Vector3 worldPos = _coord.ToWorldPos();

        transform.DOMove(worldPos, _duration).OnComplete(()=> 
        {
            _callBack.InvokeIfNotNull();
        });
    }

    public void TeleportToTile(SGridCoord _coord)
    {
        transform.position = _coord.ToWorldPos();
        AdjustGridPosition(_coord);
    }

    public void SetAnimTrigger(string _trigger, string _targetStateName, Action _callBack)
    {
        if (m_animator)
        {
            m_animator.SetTriggerWithCallback(_trigger, _targetStateName, _callBack);
        }
    }

    public void SetAnimTrigger(string _trigger)
    {
        if (m_animator)
        {
            m_animator.SetTrigger(_trigger);
        }
    }

    public void SetAnimBool(string _param, bool _value)
    {
        if (m_animator)
        {
            m_animator.SetBool(_param, _value);
        }
    }

    public void SetAnimBool(string _trigger, bool _value, string _targetStateName, Action _callBack)
    {
        if (m_animator)
        {
            m_animator.SetBoolWithCallback(_trigger, _value, _targetStateName, _callBack);
        }
    }

    /// <summary>
    /// Subclasses can return false to trip MoveAlongPath's assert and to make ResumeMovement refuse
    /// to restart the tween.
    /// </summary>
    protected virtual bool InConstitutionToWalk
    {
        get { return true; }
    }

    protected virtual float MoveSpeed
    {
        get
        {
            // Fetched from static data on every access.
            return CStaticDataManager.Instance.GetFloat("MoveSpeedDefault");
        }
    }
}
