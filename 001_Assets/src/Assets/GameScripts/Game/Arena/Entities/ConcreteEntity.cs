/*
 * Gives a grid-bound arena entity a shared base: its current data record, the bit flags that
 * describe its properties, its grid position and the cached set of tiles it covers, and hooks for
 * animation events and messages. Start turns the entity to face any direction its data provides
 * and then applies that data instantly through the abstract HandleStateChange, which each subclass
 * implements. Later changes go through OnEntityStateChange, which hands the new record to
 * HandleStateChange while m_staticData still holds the old one, so a subclass can compare the two.
 */
using System;
using Data.Arena;
using Assets.GameScripts.Helpers.ExtensionMethods;
using Game;
using Game.Arena;
using UnityEngine;


[ExecuteInEditMode]
public abstract class ConcreteEntity : MonoBehaviour
{
	public EntityBase m_staticData;
	/// <summary>
	/// Bit set of EEntityProperty flags, changed only through SetProperty.
	/// </summary>
	private Data.Arena.EEntityProperty m_properties;
	protected Renderer m_renderer;

	/// <summary>
	/// Lazily computed footprint; Invalid means it must be rebuilt on the next GridScope read.
	/// </summary>
	private SGridSpots m_gridScope = SGridSpots.Invalid;



	protected abstract void HandleStateChange(EntityBase _newData, bool _instant = false, Action _onStateChanged = null);

	public T CurrentState<T>() where T : EntityBase
	{
		return m_staticData as T;
	}

	public bool IsStateEquals(EntityBase _otherState)
	{
		return m_staticData.Equals(_otherState);
	}

	public SGridCoord GridPos { get; set; }

	public bool Initialized { get; private set; }

	public EEntityProperty Properties
	{
		get { return m_properties; }
	}

	/// <summary>
	/// Sets the flag with OR when _value is true and clears it with AND NOT when false, leaving
	/// every other bit as it was.
	/// </summary>
	protected void SetProperty(EEntityProperty _property, bool _value = true)
	{
		if (_value)
		{
			m_properties |= _property;
		}
		else
		{
			m_properties &= ~_property;
		}
	}

	/// <summary>
	/// True if any bit of _property is set, so a mask of several flags matches when just one of
	/// them is present.
	/// </summary>
	public bool HasProperty(EEntityProperty _property)
	{
		return (m_properties & _property) != 0;
	}


	public SGridSpots GridScope
	{
		get
		{
			if (!m_gridScope.IsValid)
			{
				m_gridScope = CalculateGridScope();
			}

			return m_gridScope;
		}
	}

	public virtual bool RememberSpawnedEntitiesByType
	{
		get { return false; }
	}

	public string EntityId
	{
		get { return m_staticData.m_entityId; }
	}

	public virtual bool IsWalkable
	{
		// An entity blocks movement only while its data blocks the position and it is shown.
		get { return !m_staticData.BlocksPosition || !IsShown(); }
	}

	public virtual bool IsWalkableTarget(bool _byAI)
	{
		return IsWalkable;
	}

	public virtual bool IsShown()
	{
		return true;
	}

	public CPluginAnimationActionListener AnimationActionListener { get; internal set; }
	public Renderer Renderer
	{
		get { return m_renderer; }
	}

	public void AddActionListenerOnce(string _animActionConstId, Action _callBack)
	{
		AddActionListener(_animActionConstId, _callBack, true);
	}

	public void AddActionListener(string _animActionConstId, Action _callBack, bool _once = false)
	{
		AnimationActionListener.AddActionListener(new CPluginAnimationActionListener.ActionListener(_callBack, _animActionConstId, _once));
	}

	public void RemoveActionListener(Action _callBack)
	{
		AnimationActionListener.RemoveActionListener(_callBack);
	}

	protected virtual void Awake()
	{
		m_renderer = GetComponentInChildren<Renderer>();
	}

	/// <summary>
	/// Direction is applied before the state so that state handling starts from the data's facing;
	/// m_staticData is passed as both old and new data, and Initialized turns true only after that
	/// instant apply.
	/// </summary>
	protected virtual void Start()
	{
		HandleInitialDirection();
        HandleStateChange(m_staticData, true);
		Initialized = true;
	}

	protected virtual void OnDestroy()
	{
	}

	private void HandleInitialDirection()
	{
		if (m_staticData is IDirectionProvider)
		{
			Data.Arena.EDirection initialDirection = (m_staticData as IDirectionProvider).GetDirection();

			if (initialDirection != Data.Arena.EDirection.None)
			{
				transform.rotation = initialDirection.ConvertToRotation();
			}
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}


	public void RecalculateHeight()
	{
		CArenaSession.Instance.GridController.RecalculateRenderHeights(GridScope);
	}



	/// <summary>
	/// Unregisters at the old GridPos before changing it and registers at the new one, and clears
	/// the cached scope so GridScope rebuilds it for the new tile.
	/// </summary>
	protected void AdjustGridPosition(SGridCoord _newPos)
	{
		if (!m_staticData.Dimension.Equals(Vector2Int.one))
		{
			throw new NotImplementedException("moving entities with dimensions other than 1x1 currently not supported");
		}

		CArenaSession.Instance.GridController.UnregisterEntity(m_staticData.m_entityId, GridPos);
		GridPos = _newPos;
		m_gridScope = SGridSpots.Invalid;
		CArenaSession.Instance.GridController.RegisterEntity(m_staticData.m_entityId, GridPos);
	}

	public virtual void DestroyYourSelf()
	{
		GameObjectExtensions.Destroy(gameObject);
	}

	public virtual float GetMaxHeight()
	{
		// Without a renderer the entity adds no height.
		if (!m_renderer)
		{
			return 0f;
		}

		return m_renderer.bounds.max.y;
	}

	public void OnEntityStateChange(EntityBase _newData, Action _onStateChanged)
	{
		// m_staticData is replaced only after this call, so HandleStateChange still sees the old
		// data as current; the completion callback runs the caller's action and then dispatches
		// ENTITY_CHANGED_STATE with this entity's id.
		HandleStateChange(_newData,false, () =>
		{
			_onStateChanged.InvokeIfNotNull();
			INGAME_EVENT.ENTITY_CHANGED_STATE.Dispatch(EntityId);
		});

		m_staticData = _newData;
	}

	/// <summary>
	/// Moves the entity by half the target renderer's bounds plus the offsets toward the data's
	/// snap point; for bounds 2 by 1 with no offsets, TopLeft translates by (1, -0.5, 0). A snap
	/// point without a case leaves the transform where it is.
	/// </summary>
	protected void SnapIn(Renderer _targetRenderer, 
					      float _widthOffset = 0, float _heightOffset = 0)
	{
		ETileGridSnapPoint snapPoint = m_staticData.TileGridSnapPoint;
		float xDist = _targetRenderer.bounds.size.x / 2 + _widthOffset;
		float yDist = _targetRenderer.bounds.size.y / 2 + _heightOffset;

		switch (snapPoint)
		{
			case ETileGridSnapPoint.TopLeft:
			{
				transform.Translate(xDist, -yDist, 0);
				break;
			}
			case ETileGridSnapPoint.TopCenter:
			{
				transform.Translate(0, -yDist, 0);
				break;
			}
			case ETileGridSnapPoint.TopRight:
			{
				transform.Translate(-xDist, -yDist, 0);
				break;
			}
			case ETileGridSnapPoint.RightCenter:
			{
				transform.Translate(-xDist, 0, 0);
				break;
			}
			case ETileGridSnapPoint.BottomRight:
			{
				transform.Translate(-xDist, yDist, 0);
				break;
			}
			case ETileGridSnapPoint.BottomCenter:
			{
				transform.Translate(0, yDist, 0);
				break;
			}
			case ETileGridSnapPoint.BottomLeft:
			{
				transform.Translate(xDist, yDist, 0);
				break;
			}
			case ETileGridSnapPoint.LeftCenter:
			{
				transform.Translate(xDist, 0, 0);
				break;
			}
		}
	}

	public virtual void ReceivedAnimationEvent(string _eventId)
	{

	}

	/// <summary>
	/// The grid tile is focused first, and the message is processed only in the focus callback.
	/// </summary>
	public void ProcessMessage(Assets.LevelManager.EditorSharedClasses.EntityMessageType _messageType, Action _callBack)
	{
		CArenaSession.Instance.UIController.FocusGridTile(GridPos, () =>
		{
			ProcessMessageInternal(_messageType, _callBack);
		});
	}

	protected virtual void ProcessMessageInternal(Assets.LevelManager.EditorSharedClasses.EntityMessageType _messageType, Action _callBack)
	{
		// Subclasses must override this for every message type they accept.
		throw new NotImplementedException("No implementation for message type " + _messageType);
	}


	/// <summary>
	/// Starts with GridPos and, for anything other than 1x1, walks dim.y steps in the facing
	/// direction (Top when the data gives none), adding dim.x side steps toward
	/// dir.GetLeftVerticalDir() from each row start; a 2x2 footprint yields GridPos, its side
	/// neighbour, the neighbour in dir and that tile's side neighbour.
	/// </summary>
	private SGridSpots CalculateGridScope()
	{
		SGridSpots gridScope = new SGridSpots();
		gridScope.Add(GridPos);
		Vector2Int dim = m_staticData.Dimension;

		if (dim.Equals(Vector2Int.one))
		{
			return gridScope;
		}

		EDirection dir = EDirection.Top;

		if (m_staticData is IDirectionProvider)
		{
			dir = (m_staticData as IDirectionProvider).GetDirection();
		}


		--dim.x;
		--dim.y;
		var topCoord = GridPos;

		//only works for even dimensions like 4x4 or 6x6. 3x3 wouldn't work
		for (var iVert = 0; iVert <= dim.y; ++iVert)
		{
			//we never use an exclusively vertical dimension. 
			//for example 1x3 would not be needed, just 3x1 instead
			if (iVert > 0)
			{
				topCoord = topCoord.GetNeighbourByDirection(dir);
				gridScope.Add(topCoord);
			}

			var downCoord = topCoord;
			for (var iHor = 0; iHor < dim.x; ++iHor)
			{
				downCoord = downCoord.GetNeighbourByDirection(dir.GetLeftVerticalDir());
				gridScope.Add(downCoord);
			}
		}

		return gridScope;
	}

}
