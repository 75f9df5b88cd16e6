/*
 * Holds the arena's per-tile grid state in separate containers (base walkability, registered
 * entity ids, render heights, tile event listeners and trap areas), plus a lookup of named
 * positions, all sized from the level's grid data. Entity registration updates a tile's id list
 * and then recalculates that tile's height, which keeps the two containers in step. Walkability
 * queries combine the static base layer with the entity layer. Path and range searches are handed
 * to finder objects that receive this controller. OnStart must run before any query, because every
 * container is created there.
 */
using Assets.LevelManager.EditorSharedClasses;
using Assets.LevelManager.LevelDataModel;
using Data.Arena;

namespace Game.Arena
{
	public class CGridController : CSessionControllerBase
	{
		/// <summary>
		/// Static layer loaded from the level's base grid data, read through its Walkable,
		/// StaticBlocked and PartOfBase flags.
		/// </summary>
		private CGridContainer<CGridTileStateBaseWalkable> m_containerBaseWalkable;
		/// <summary>
		/// Created without level data and filled only through RegisterEntity and UnregisterEntity.
		/// </summary>
		private CGridContainer<CGridTileStateEntityRefs> m_containerEntityRefs;
		private CGridContainer<CGridTileStateHeights> m_containerHeights;
		private CGridContainer<CGridTileStateEvents> m_containerEvents;
		private CGridContainer<CGridTileStateTrapArea> m_containerTrapAreas;
		/// <summary>
		/// Maps position names from the level data to grid coordinates, used by GetPositionCoord
		/// and the name-based RegisterEntity.
		/// </summary>
		private CPositionsContainer m_containerPositions;

		/// <summary>
		/// Each finder is given this controller, so it can query tile state while searching.
		/// </summary>
		private CPathFinder m_pathFinder;
		private CRangeFinder m_rangeFinder;
		private CCircularRangeFinder m_circularRangeFinder;

		public override void OnStart()
		{
			base.OnStart();
			GridDatasContainer containerData = LevelData.Contents.GridDatasContainer;
			int totalColCount = containerData.ColumnCount;
			int totalRowCount = containerData.RowCount;

			m_containerBaseWalkable = new CGridContainer<CGridTileStateBaseWalkable>(totalColCount, totalRowCount, true, containerData.GetBaseGridData());
			m_containerEntityRefs = new CGridContainer<CGridTileStateEntityRefs>(totalColCount, totalRowCount, true, null);
			m_containerHeights = new CGridContainer<CGridTileStateHeights>(totalColCount, totalRowCount, true, null);
			m_containerPositions = new CPositionsContainer(totalColCount, totalRowCount, containerData.GetPositionsGridData());
			m_containerTrapAreas = new CGridContainer<CGridTileStateTrapArea>(totalColCount, totalRowCount, false, containerData.GetGridData("TrapAreas"));
			m_containerEvents = new CGridContainer<CGridTileStateEvents>(totalColCount, totalRowCount, true, null);
			m_pathFinder = new CPathFinder(this, totalColCount, totalRowCount);
			m_rangeFinder = new CRangeFinder(this, totalColCount, totalRowCount);
			m_circularRangeFinder = new CCircularRangeFinder(this, totalColCount, totalRowCount);
		}

		/// <summary>
		/// Returns the tile's computed height, or 0 when the container has no tile for the
		/// coordinate.
		/// </summary>
		internal float GetMaxHeight(SGridCoord _coord)
		{
			CGridTileStateHeights tile = m_containerHeights.GetTile(_coord);
			if (tile != null)
			{
				return tile.Height;
			}
			return 0f;
		}

		/// <summary>
		/// Invalid coordinates are never base. A static-blocked tile returns _staticBlockedAllowed
		/// instead of its PartOfBase flag, so the caller decides whether blocked tiles count.
		/// </summary>
		public bool IsTileLevelBase(SGridCoord _normalizedCoord, bool _staticBlockedAllowed = false)
		{
			if (!_normalizedCoord.IsValid)
			{
				return false;
			}
			CGridTileStateBaseWalkable tile = m_containerBaseWalkable.GetTile(_normalizedCoord);
			if (tile.StaticBlocked)
			{
				return _staticBlockedAllowed;
			}
			return tile.PartOfBase;
		}

		/// <summary>
		/// Takes the row before the column. The tile must be walkable in the static layer. Unless
		/// _excludeEntityCheck is set, it must also have no blocking entity, and the other two
		/// flags are passed through to that entity check.
		/// </summary>
		public bool IsTileWalkable(int _row, int _column, bool _excludeEntityCheck = false, bool _inclWalkTargetCheck = false, bool _byAI = false)
		{
			CGridTileStateBaseWalkable tile = m_containerBaseWalkable.GetTile(_row, _column);
			if (!tile.Walkable)
			{
				return false;
			}
			if (_excludeEntityCheck)
			{
				return true;
			}
			CGridTileStateEntityRefs entityRefs = m_containerEntityRefs.GetTile(_row, _column);
			return !entityRefs.HasBlockingEntity(_inclWalkTargetCheck, _byAI);
		}

		/// <summary>
		/// True only for statically walkable tiles whose registered entities report
		/// IsWalkThroughOnly for the given AI flag.
		/// </summary>
		public bool IsWalkThroughTile(int _row, int _column, bool _byAI = false)
		{
			CGridTileStateBaseWalkable tile = m_containerBaseWalkable.GetTile(_row, _column);
			if (!tile.Walkable)
			{
				return false;
			}
			CGridTileStateEntityRefs entityRefs = m_containerEntityRefs.GetTile(_row, _column);
			return entityRefs.IsWalkThroughOnly(_byAI);
		}

		/// <summary>
		/// An invalid start or end returns SGridPath.Invalid without running the search. Otherwise
		/// the found path is also drawn for debugging before it is returned.
		/// </summary>
		public SGridPath FindPath(SGridCoord _start, SGridCoord _end, CTileValidator _validator = null)
		{
			if ((_start.IsValid == false) || (_end.IsValid == false))
			{
				return SGridPath.Invalid;
			}

			SGridPath path = m_pathFinder.FindPath(_start, _end, _validator);
			path.DebugDraw(3f);
			return path;
		}

		/// <summary>
		/// Picks the finder by _rangeType, circular by default. Both finders get the same bounds
		/// and extra validator. Any other enum value throws.
		/// </summary>
		public SGridRange GetRange(SGridCoord _start, int _minRange = 1, int _maxRange = -1, CTileValidator _additionalValidator = null, ERangeType _rangeType = ERangeType.Circular)
		{
			switch (_rangeType)
			{
				case ERangeType.PathBased:
				{
					return m_rangeFinder.GetRange(_start, _minRange, _maxRange, _additionalValidator);
				}
				case ERangeType.Circular:
				{
					return m_circularRangeFinder.GetRange(_start, _minRange, _maxRange, _additionalValidator);
				}
				default:
				{
					throw new System.Exception("unknown range type");
				}
			}
		}

		public SGridCoord GetPositionCoord(string _position)
		{
			return m_containerPositions.GetPositionCoord(_position);
		}

		/// <summary>
		/// Resolves the named position once and registers the entity on that single tile.
		/// </summary>
		public void RegisterEntity(string _entityId, string _position)
		{
			SGridCoord c = m_containerPositions.GetPositionCoord(_position);
			RegisterEntity(_entityId, c);
		}

		/// <summary>
		/// Registers the id on every spot of a multi-tile footprint, one tile at a time through the
		/// coordinate overload.
		/// </summary>
		public void RegisterEntity(string _entityId, SGridSpots _positions)
		{
			foreach (SGridCoord c in _positions.Spots)
			{
				RegisterEntity(_entityId, c);
			}
		}

		/// <summary>
		/// Null or empty ids throw before any state changes. The height is recalculated after the
		/// id is added, so it reflects the new occupant.
		/// </summary>
		public void RegisterEntity(string _entityId, SGridCoord _position)
		{
			if (_entityId.NullOrEmpty())
			{
				throw new System.Exception("_entityId should not be null!");
			}
			m_containerEntityRefs.GetTile(_position).RegisterEntity(_entityId);
			m_containerHeights.GetTile(_position).ReCalculateHeight();
		}

		public void UnregisterEntity(string _entityId, SGridSpots _positions)
		{
			foreach (SGridCoord c in _positions.Spots)
			{
				UnregisterEntity(_entityId, c);
			}
		}

		/// <summary>
		/// Mirrors RegisterEntity: the id is removed first, then the tile height is recomputed
		/// without it.
		/// </summary>
		public void UnregisterEntity(string _entityId, SGridCoord _position)
		{
			if (_entityId.NullOrEmpty())
			{
				throw new System.Exception("_entityId should not be null!");
			}
			m_containerEntityRefs.GetTile(_position).UnregisterEntity(_entityId);
			m_containerHeights.GetTile(_position).ReCalculateHeight();
		}

		/// <summary>
		/// Recomputes heights for each spot without touching the entity lists.
		/// </summary>
		public void RecalculateRenderHeights(SGridSpots _spots)
		{
			foreach (SGridCoord pos in _spots.Spots)
			{
				RecalculateRenderHeights(pos);
			}
		}

		public void RecalculateRenderHeights(SGridCoord _position)
		{
			CGridTileStateHeights tile = m_containerHeights.GetTile(_position);
			tile.ReCalculateHeight();
		}

		public bool HasTileEventListener(SGridCoord _pos, EGridTileEvent _tileEvent)
		{
			return m_containerEvents.GetTile(_pos).HasEvent(_tileEvent);
		}

		public bool HasTileAnyEventListener(SGridCoord _pos)
		{
			return m_containerEvents.GetTile(_pos).HasAnyEvent();
		}

		/// <summary>
		/// Each tile keeps its own registration. To remove a listener from all of them, unregister
		/// it with the same spots.
		/// </summary>
		public void RegisterTileEvent(SGridCoord _position, GridTileEventListener _listener)
		{
			m_containerEvents.GetTile(_position).RegisterEventListener(_listener);
		}

		public void RegisterTileEvent(System.Collections.Generic.List<SGridCoord> _spots, GridTileEventListener _listener)
		{
			foreach (SGridCoord coord in _spots)
			{
				m_containerEvents.GetTile(coord).RegisterEventListener(_listener);
			}
		}

		public void UnregisterTileEvent(SGridCoord _position, GridTileEventListener _listener)
		{
			m_containerEvents.GetTile(_position).UnregisterEventListener(_listener);
		}

		public void UnregisterTileEvent(System.Collections.Generic.List<SGridCoord> _spots, GridTileEventListener _listener)
		{
			foreach (SGridCoord coord in _spots)
			{
				m_containerEvents.GetTile(coord).UnregisterEventListener(_listener);
			}
		}

		/// <summary>
		/// Only the listeners on this one tile are notified, and _onDone is handed on to the tile's
		/// dispatch.
		/// </summary>
		public void DispatchTileEvent(SGridCoord _position, EGridTileEvent _event, System.Action _onDone, SGridTileEventParams _params)
		{
			m_containerEvents.GetTile(_position).DispatchEvent(_event, _onDone, _params);
		}

		/// <summary>
		/// With _asCopy false, the tile's own list is returned, and it changes whenever entities
		/// register or unregister there. Ask for a copy when registering or unregistering while
		/// iterating.
		/// </summary>
		public System.Collections.Generic.List<string> GetEntityIds(SGridCoord _position, bool _asCopy)
		{
			System.Collections.Generic.List<string> registeredEntities = m_containerEntityRefs.GetTile(_position).m_registeredEntities;
			if (_asCopy)
			{
				return new System.Collections.Generic.List<string>(registeredEntities);
			}
			return registeredEntities;
		}

		public int GetEntityCount(SGridCoord _position)
		{
			return GetEntityIds(_position, false).Count;
		}

		/// <summary>
		/// An excluded id that is present needs a second entity to count. For example, with ids [a,
		/// b] and exclude a, Count 2 &gt; 1 gives true; with [a] and exclude a, it gives false; an
		/// absent or empty exclude id falls through to Count &gt; 0.
		/// </summary>
		public bool HasAnyEntity(SGridCoord _position, string _excludeId)
		{
			System.Collections.Generic.List<string> entityIds = GetEntityIds(_position, false);
			if (_excludeId.NotNullOrEmpty() && entityIds.Contains(_excludeId))
			{
				return entityIds.Count > 1;
			}
			return entityIds.Count > 0;
		}

		public bool HasEntityWithProperty(SGridCoord _coord, global::Data.Arena.EEntityProperty _property)
		{
			return (GetEntityWithProperty(_coord, _property) != null);
		}

		/// <summary>
		/// Looks up each id in the session's entity controller and returns the first entity, in
		/// registration order, that has the property. Returns null if none does.
		/// </summary>
		public ConcreteEntity GetEntityWithProperty(SGridCoord _coord, global::Data.Arena.EEntityProperty _property)
		{
			System.Collections.Generic.List<string> entityIds = GetEntityIds(_coord, false);
			foreach (string id in entityIds)
			{
				ConcreteEntity reffedEntity = CArenaSession.Instance.EntityController.GetEntity(id);
				if (reffedEntity.HasProperty(_property))
				{
					return reffedEntity;
				}
			}
			return null;
		}

		/// <summary>
		/// Collects the 4 orthogonal neighbours, or 8 with diagonals, and skips any outside the
		/// grid. The shared buffer is cleared on entry, so this method must not be reentered while
		/// it is looping.
		/// </summary>
		public bool HasNeighbourWithProperty(SGridCoord _coord, global::Data.Arena.EEntityProperty _neighboursProperty, bool _includeDiagonal = false)
		{
			m_coordsBuffer.Clear();
			m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.Top));
			m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.Right));
			m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.Down));
			m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.Left));
			if (_includeDiagonal)
			{
				m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.TopRight));
				m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.DownRight));
				m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.DownLeft));
				m_coordsBuffer.Add(_coord.GetNeighbourByDirection(EDirection.TopLeft));
			}
			for (int i = 0; i < m_coordsBuffer.Count; i++)
			{
				SGridCoord curCoord = m_coordsBuffer[i];
				if (curCoord.IsGridPosInBounds() && HasEntityWithProperty(curCoord, _neighboursProperty))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first entity on the tile whose runtime type is T or derives from it, or null
		/// if there is none.
		/// </summary>
		public T GetEntityOfType<T>(SGridCoord _coord) where T : ConcreteEntity
		{
			System.Collections.Generic.List<string> entityIds = GetEntityIds(_coord, false);
			foreach (string id in entityIds)
			{
				ConcreteEntity reffedEntity = CArenaSession.Instance.EntityController.GetEntity(id);
				if (reffedEntity is T)
				{
					return reffedEntity as T;
				}
			}
			return null;
		}

		/// <summary>
		/// A missing tile counts as not a trap area.
		/// </summary>
		public bool IsTrapArea(SGridCoord _pos)
		{
			CGridTileStateTrapArea trapArea = m_containerTrapAreas.GetTile(_pos);
			return (trapArea != null) && (trapArea.IsTrapArea == true);
		}

		/// <summary>
		/// Reused by HasNeighbourWithProperty so each call does not allocate. Capacity 8 covers the
		/// largest neighbour set.
		/// </summary>
		private System.Collections.Generic.List<SGridCoord> m_coordsBuffer = new System.Collections.Generic.List<SGridCoord>(8);
	}
}
