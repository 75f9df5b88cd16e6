/*
 * Tests for DynamicLevelDataPro and PrefabPool. The level tests build DynamicLevelDataPro from two
 * sources: the shipped level "Region1", index 0, read through LevelDataModel, and an inline JSON
 * grid. They check the rows of tiles, tile and position-id lookups, and GetShortestWayFromTo. The
 * pool test wires a PrefabPool to the parents that PrefabPoolsAccessor holds, then checks
 * hand-out, growth and recycling order. Each test starts with TestGame.Reset so no engine objects
 * from an earlier test remain.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LevelManager.LevelDataModel;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// DynamicLevelDataPro (grid and shortest way from a level's JSON) and PrefabPool<T>
	public class LevelToolTests
	{
		/// <summary>
		/// Joins a way into "column,row" pairs separated by spaces, so one assert checks the whole
		/// route in order; an empty way gives "".
		/// </summary>
		static string Way(List<LevelTilePro> _way) { return string.Join(" ", _way.Select(t => t.m_column + "," + t.m_row)); }

		[Fact]
		public void ShippedLevelGivesTheGridPositionsAndAWay()
		{
			TestGame.Reset();
			EnginePlayer.DataPath = null; // the game's own Assets folder (another test may have pointed it elsewhere)
			DynamicLevelDataPro level = new DynamicLevelDataPro(LevelDataModel.Instance.GetPackageData("Region1").GetLevelData(0));
			// Tiles is a list of rows: 4 rows of 6 columns. Positions are (column, row), so "E2"
			// at (5,3) is the last column of the last row.
			Assert.Equal(4, level.Tiles.Count);
			Assert.All(level.Tiles, _row => Assert.Equal(6, _row.Count));
			Assert.Equal("baseBlock", level.GetTileByPos(2, 1).m_char);
			Assert.Equal(new Vector2(5f, 3f), level.GetPosByPosId("E2"));
			Vector2 from = level.GetPosByPosId("P1"), to = level.GetPosByPosId("E1");
			// The way includes both ends. Here it runs straight along row 0 from column 0 to
			// column 5.
			Assert.Equal("0,0 1,0 2,0 3,0 4,0 5,0", Way(level.GetShortestWayFromTo((int)from.x, (int)from.y, (int)to.x, (int)to.y)));
		}

		[Fact]
		public void ShortestWayGoesAroundWallsAndEveryQueryStartsAfresh()
		{
			TestGame.Reset();
			// 3 rows of 4: walls "x" and a trap "T"; S marks a position
			string json = "{\"m_gridDatasContainer\":\"3*4*Base§|||;|x|x|;||T|*Positions§|S||;|||;|||\",\"m_levelSettingsJSON\":\"{}\"}";
			DynamicLevelDataPro level = new DynamicLevelDataPro(new LevelData(json, 0, "Test"));
			// The straight route is blocked, so the asserted way goes round the walls through the
			// corner cells.
			Assert.Equal("1,2 0,2 0,1 0,0 1,0 2,0 3,0 3,1 3,2", Way(level.GetShortestWayFromTo(1, 2, 3, 2)));
			// The reverse query gives exactly the reversed route, so nothing kept from the
			// previous query changes the search.
			Assert.Equal("3,2 3,1 3,0 2,0 1,0 0,0 0,1 0,2 1,2", Way(level.GetShortestWayFromTo(3, 2, 1, 2)));
			Assert.Equal("", Way(level.GetShortestWayFromTo(1, 1, 3, 2))); // from a wall: no way
			Assert.Equal("2,0", Way(level.GetShortestWayFromTo(2, 0, 2, 0)));
			Assert.Equal(new Vector2(1f, 0f), level.GetPosByPosId("S"));
			// An unknown id gives Vector2.zero, the same value as a real position at column 0, row
			// 0.
			Assert.Equal(Vector2.zero, level.GetPosByPosId("Nowhere"));
			// Column 4 is one past the four columns 0..3. Out-of-range or negative positions give
			// null rather than throwing.
			Assert.Null(level.GetTileByPos(4, 0));
			Assert.Null(level.GetTileByPos(0, -1));
		}

		[Fact]
		public void PoolHandsOutInstancesGrowsWhenEmptyAndTakesThemBack()
		{
			TestGame.Reset();
			PrefabPoolsAccessor pools = new GameObject("PrefabPools").AddComponent<PrefabPoolsAccessor>();
			pools.m_poolParent = new GameObject("Pooled").transform;
			pools.m_defaultParent = new GameObject("Level").transform;
			CCamMovableFocus prefab = ToolScene.Inactive<CCamMovableFocus>("Marker");
			// The pool object starts inactive so m_prefab and m_startPoolCapacity are set before
			// it is switched on. Switching it on makes 2 instances under m_poolParent.
			PrefabPool<CCamMovableFocus> pool = ToolScene.Inactive<PrefabPool<CCamMovableFocus>>("MarkerPool");
			pool.m_prefab = prefab;
			pool.m_startPoolCapacity = 2;
			pool.gameObject.SetActive(true);
			Assert.Equal(2, pools.m_poolParent.childCount);

			// A null parent puts the instance under m_defaultParent. It is activated and placed at
			// the given position.
			CCamMovableFocus first = pool.GetInstance(null, true, new Vector3(1f, 0f, 2f));
			Assert.Same(pools.m_defaultParent, first.transform.parent);
			Assert.True(first.gameObject.activeInHierarchy);
			ToolScene.Near(new Vector3(1f, 0f, 2f), first.transform.position);
			Transform holder = new GameObject("Holder").transform;
			CCamMovableFocus second = pool.GetInstance(holder, false);
			Assert.Same(holder, second.transform.parent);
			Assert.False(second.gameObject.activeSelf);
			// Both spares are handed out, so the pool makes two more, gives out one and keeps one.
			// That leaves 1 child under m_poolParent.
			CCamMovableFocus third = pool.GetInstance(); // empty: two more made
			Assert.NotSame(first, third);
			Assert.Equal(1, pools.m_poolParent.childCount);

			pool.Recycle(first);
			Assert.Same(pools.m_poolParent, first.transform.parent);
			Assert.False(first.gameObject.activeSelf);
			pool.GetInstance();
			// The first GetInstance takes the spare made at the third call. Only the next call
			// returns the recycled one, so hand-out is first in, first out.
			Assert.Same(first, pool.GetInstance()); // recycled ones queue behind the free ones
		}
	}
}
