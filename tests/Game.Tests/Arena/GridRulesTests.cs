/*
 * Tests the arena grid controller on the level 0 layout: path finding around the blocked tile,
 * walk and circular ranges, per-tile event listeners, the entity registry and the tile events a
 * teleport raises. Each test starts a new session through ArenaScene.Start and works on its
 * GridController. Only the teleport test goes through the action controller, and it waits on the
 * engine loop with TestGame.RunUntil.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Arena;
using Game.Arena;
using Xunit;

// Level 0 of Region1: 4 rows x 6 columns, blocked tile (1,2), P1 (0,0), E1 (0,5), P2 (3,0), E2 (3,5), trap (2,3).
public class GridRulesTests : ArenaTest
{
	/// <summary>
	/// Shorthand for an SGridCoord with the row first, as in the layout comment's (row,column)
	/// pairs.
	/// </summary>
	static SGridCoord C(int _row, int _column) { return new SGridCoord(_row, _column); }

	[Fact]
	public void PathsGoAroundBlockedTilesAndDoNotCutTheirCorners()
	{
		CGridController grid = ArenaScene.Start().GridController;

		// A diagonal step with no blocked neighbour: the path holds only the start and the goal,
		// so the start tile is part of the path.
		Assert.Equal(new[] { C(0, 3), C(1, 4) }, grid.FindPath(C(0, 3), C(1, 4)).Path);
		// This is also diagonal, but (1,2) sits beside the step, so the path goes round through
		// (0,3) instead of cutting that corner.
		Assert.Equal(new[] { C(0, 2), C(0, 3), C(1, 3) }, grid.FindPath(C(0, 2), C(1, 3)).Path);
		SGridPath around = grid.FindPath(C(1, 1), C(1, 3));
		// Five tiles means the start, the goal and three tiles between them. Only the count is
		// checked, not the tiles chosen.
		Assert.Equal(5, around.Path.Count);
		Assert.DoesNotContain(C(1, 2), around.Path);
		// A blocked goal gives an invalid path rather than an empty one.
		Assert.False(grid.FindPath(C(0, 1), C(1, 2)).IsValid);
		// P1 stands on (0,0), and an occupied goal also has no valid path.
		Assert.False(grid.FindPath(C(2, 1), C(0, 0)).IsValid);
	}

	[Fact]
	public void WalkRangesStopAtOccupiedTilesAndCircularRangesLeaveShadowedTilesOut()
	{
		CGridController grid = ArenaScene.Start().GridController;

		// With both distances at 1, the result is the three neighbours of the corner tile (3,0),
		// and (3,0) itself is left out. The tiles are sorted so the check doesn't depend on the
		// order the range lists them in.
		SGridRange walk = grid.GetRange(C(3, 0), 1, 1, new CTileValidatorMove(true), ERangeType.PathBased);
		Assert.Equal(new[] { C(2, 0), C(2, 1), C(3, 1) }, walk.Ranges.OrderBy(_c => _c.Row).ThenBy(_c => _c.Column));

		SGridRange circular = grid.GetRange(C(1, 0), 1, 4, new CTileValidatorAttack(true, false), ERangeType.Circular);
		// Free tiles on every side of the block stay in reach, including (0,2) and (2,2), which
		// touch it diagonally.
		foreach (SGridCoord free in new[] { C(1, 1), C(0, 2), C(2, 2), C(3, 3) })
			Assert.Contains(free, circular.Ranges);
		// the blocked tile and the friendly unit are no targets; the block shadows the tiles behind it
		foreach (SGridCoord left in new[] { C(1, 2), C(0, 0), C(1, 3), C(0, 3), C(0, 4) })
			Assert.DoesNotContain(left, circular.Ranges);
	}

	[Fact]
	public void TileEventsRunTheirListenersInPriorityOrderBeforeTheQueueIsDone()
	{
		CGridController grid = ArenaScene.Start().GridController;
		List<string> calls = new List<string>();
		// Each listener must call _continue, or the queue never reaches the next listener or the
		// completion callback.
		GridTileEventListener late = new GridTileEventListener { Priority = 2, OnTrigger = (_continue, _params) => { calls.Add("late " + _params.m_event); _continue(); } };
		GridTileEventListener early = new GridTileEventListener { Priority = 1, OnTrigger = (_continue, _params) => { calls.Add("early"); _continue(); } };
		// The first two listeners set no Event and still run for CREATURE_STOPPED_ON_TILE. This
		// one listens for a different event, so the dispatch skips it.
		GridTileEventListener other = new GridTileEventListener { Event = EGridTileEvent.CREATURE_LEFT_TILE, OnTrigger = (_continue, _params) => { calls.Add("other"); _continue(); } };
		grid.RegisterTileEvent(C(2, 2), late);
		// It is registered after late but runs before it, so a lower Priority runs earlier,
		// whatever the order of registration.
		grid.RegisterTileEvent(C(2, 2), early);
		grid.RegisterTileEvent(C(2, 2), other);

		// The params are default, yet late reads m_event as CREATURE_STOPPED_ON_TILE, so the
		// dispatch fills in the event itself.
		grid.DispatchTileEvent(C(2, 2), EGridTileEvent.CREATURE_STOPPED_ON_TILE, () => calls.Add("done"), default(SGridTileEventParams));

		Assert.Equal(new[] { "early", "late CREATURE_STOPPED_ON_TILE", "done" }, calls);
		Assert.True(grid.HasTileEventListener(C(2, 2), EGridTileEvent.CREATURE_LEFT_TILE));
		grid.UnregisterTileEvent(C(2, 2), other);
		Assert.False(grid.HasTileEventListener(C(2, 2), EGridTileEvent.CREATURE_LEFT_TILE));
		// (2,1) never had a listener.
		Assert.False(grid.HasTileAnyEventListener(C(2, 1)));
	}

	[Fact]
	public void TheEntityRegistryKnowsWhoStandsWhereAndBlocksTheTile()
	{
		CGridController grid = ArenaScene.Start().GridController;

		Assert.Equal(new[] { "P1" }, grid.GetEntityIds(C(0, 0), true));
		Assert.Equal("E2", grid.GetEntityOfType<ConcreteEntityUnit>(C(3, 5)).EntityId);
		// P1's entity makes its own tile unwalkable.
		Assert.False(grid.IsTileWalkable(0, 0));
		// With the extra true argument, the same occupied tile counts as walkable.
		Assert.True(grid.IsTileWalkable(0, 0, true));

		// Unregistering needs the tile as well as the id.
		grid.UnregisterEntity("P1", C(0, 0));
		Assert.True(grid.IsTileWalkable(0, 0));
		Assert.False(grid.HasAnyEntity(C(0, 0), null));
		grid.RegisterEntity("P1", C(2, 2));
		Assert.True(grid.HasAnyEntity(C(2, 2), null));
		// P1 is the only entity on (2,2), so passing "P1" as the second argument leaves that id
		// out of the check.
		Assert.False(grid.HasAnyEntity(C(2, 2), "P1"));
		Assert.False(grid.IsTileWalkable(2, 2));
	}

	[Fact]
	public void TeleportTellsTheTileItLeftAndThenTheTileItEntered()
	{
		CArenaSession session = ArenaScene.Start();
		CGridController grid = session.GridController;
		List<string> calls = new List<string>();
		// A foreach variable is new in each iteration, so each lambda labels its calls with its
		// own tile.
		foreach (SGridCoord tile in new[] { C(0, 0), C(2, 2) })
			foreach (EGridTileEvent tileEvent in new[] { EGridTileEvent.CREATURE_LEFT_TILE, EGridTileEvent.CREATURE_ENTERED_TILE })
				grid.RegisterTileEvent(tile, new GridTileEventListener { Event = tileEvent, OnTrigger = (_continue, _params) => { calls.Add(_params.m_event + " " + tile.Row + "," + tile.Column); _continue(); } });

		bool done = false;
		// The teleport runs over frames and reports the end through the callback given to Process.
		session.ActionController.RequestTeleportToTargetAction((ConcreteEntityUnit)session.EntityController.GetEntity("P1"), C(2, 2)).Process(() => done = true);
		// RunUntil returns false if the condition never holds, so a stalled action fails here.
		Assert.True(TestGame.RunUntil(() => done));
		// Only LEFT on the old tile and ENTERED on the new one fire, in that order. Neither
		// ENTERED on (0,0) nor LEFT on (2,2) runs.
		Assert.Equal(new[] { "CREATURE_LEFT_TILE 0,0", "CREATURE_ENTERED_TILE 2,2" }, calls);
		// The registry moves P1 along with the teleport.
		Assert.Equal(new[] { "P1" }, grid.GetEntityIds(C(2, 2), true));
	}
}
