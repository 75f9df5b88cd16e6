/*
 * Tests for the spline tools. CSplineObject measures its points by distance; CSplineWalker moves
 * along it at a speed per second and reports its last and current progress. CSplineTrigger checks
 * that pair of progress values against a range or point. CObjectToGround snaps an object down onto
 * a mesh or collider. CSplineBehaviour wraps a Catmull-Rom curve, maps it to local space and
 * builds a strip mesh along it.
 */
using Dralavia.Spline;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// Dralavia.Spline (spline object, walker, triggers, ground snap) and the Catmull-Rom spline behaviour
	public class SplineTests
	{
		/// <summary>
		/// Creates the spline object and sets Points. The setter refuses arrays with fewer than two
		/// points.
		/// </summary>
		static CSplineObject MakeSpline(string _name, params Vector3[] _points)
		{
			CSplineObject spline = new GameObject(_name).AddComponent<CSplineObject>();
			spline.Points = _points;
			return spline;
		}

		[Fact]
		public void WalkerFollowsTheSplineByDistanceLoopsAndEntersTriggers()
		{
			TestGame.Reset();
			// An L-shaped track: 10 along x, then 10 along z. Distance is 20 and the corner lies
			// at distance 10.
			CSplineObject spline = MakeSpline("Track", Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f));
			CSplineTrigger trigger = new GameObject("Gate").AddComponent<CSplineTrigger>();
			trigger.spline = spline;
			trigger.fStartDist = 7f;
			trigger.fEndDist = 12f;
			CSplineWalker walker = new GameObject("Cart").AddComponent<CSplineWalker>();
			walker.Spline = spline;
			// At 5 per second and 1/60 s per frame, 120 frames move the walker 10, to the corner.
			walker.SetSpeed(5f);
			walker.lookForward = true;
			walker.mode = SplineWalkerMode.Loop;
			walker.AllowUpdate = true;

			int entered = 0;
			float enteredAt = -1f;
			for (int i = 0; i < 120; i++)
			{
				EnginePlayer.Step();
				// Each frame compares the progress before and after the step. Only the frame that
				// crosses 7 reports an entry, with start = fStartDist.
				if (trigger.CheckEnterTrigger(walker.CurSpline, walker.LastProgress, walker.CurProgress, out float start)) { entered++; enteredAt = start; }
			}
			Assert.Equal(20f, spline.Distance);
			Assert.Equal(10f, walker.CurProgress, 2);
			ToolScene.Near(new Vector3(10f, 0f, 0f), walker.transform.position, 0.01f);
			ToolScene.Near(new Vector3(1f, 0f, 1f).normalized, walker.transform.forward, 0.01f);
			Assert.Equal(1, entered);
			Assert.Equal(7f, enteredAt);
			// The elapsed factor is (progress - start) / (end - start) = (10 - 7) / (12 - 7) =
			// 0.6.
			Assert.Equal(0.6f, trigger.CheckTriggerElapsedFactor(spline, walker.CurProgress), 2);

			EnginePlayer.RunFrames(150);
			// 150 more frames add 12.5, making 22.5. Loop mode wraps that past 20 to 2.5.
			Assert.Equal(2.5f, walker.CurProgress, 2);

			walker.mode = SplineWalkerMode.Once;
			walker.SetSpeed(100f);
			EnginePlayer.RunFrames(30);
			// In Once mode progress stops at the end, 20, and the walker rests on the last point.
			Assert.Equal(20f, walker.CurProgress);
			ToolScene.Near(new Vector3(10f, 0f, 10f), walker.transform.position);
		}

		[Fact]
		public void SplineObjectMeasuresProjectsAndIndexesByDistance()
		{
			TestGame.Reset();
			CSplineObject spline = MakeSpline("Track", Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f));
			ToolScene.Near(new Vector3(10f, 0f, 0f), spline.GetPointByDistance(10f));
			// A distance past the end is clamped to the last point.
			ToolScene.Near(new Vector3(10f, 0f, 10f), spline.GetPointByDistance(25f));
			// 5 of the whole 20 gives 0.25.
			Assert.Equal(0.25f, spline.CalcSegmentTimeByDistance(5f));
			Assert.Equal(4f, spline.FindNearestPointDistanceOnSpline(new Vector3(4f, 0f, -3f)), 3);
			// (13,0,6) projects onto the second segment at z = 6, so distance 10 + 6 = 16. The
			// first query projects onto the first segment at x = 4.
			Assert.Equal(16f, spline.FindNearestPointDistanceOnSpline(new Vector3(13f, 0f, 6f)), 3);
			Assert.Equal(10f, spline.FindNearestPointDistanceOnSpline(new Vector3(10f, 0f, 0f)));
			Assert.Equal(new[] { 1, 2, 0, 1 }, new[] { spline.GetNxtCtrlPointIdxByDistance(5f), spline.GetNxtCtrlPointIdxByDistance(15f),
				spline.GetPrevCtrlPointIdxByDistance(5f), spline.GetPrevCtrlPointIdxByDistance(15f) });
			// Index 3 is past the last point and gives -1.
			Assert.Equal(new[] { 0f, 10f, 20f, -1f }, new[] { spline.GetDistOfCtrlPoint(0), spline.GetDistOfCtrlPoint(1), spline.GetDistOfCtrlPoint(2), spline.GetDistOfCtrlPoint(3) });
			// On an open spline, 18 + 5 is clamped to the end, 20.
			Assert.Equal(20f, spline.CalcDistanceOffset(18f, 5f));
			spline.Points = new[] { Vector3.one }; // refused: a spline needs two points
			Assert.Equal(3, spline.NumPoints);

			// a closed track (last point = first) wraps distances and next points around
			CSplineObject loop = MakeSpline("Loop", Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), Vector3.zero);
			loop.m_bIsCircleSpline = true;
			// On a circle spline, (Distance - 2) + 5 wraps to 3.
			Assert.Equal(3f, loop.CalcDistanceOffset(loop.Distance - 2f, 5f), 3);
			Assert.Equal(0, loop.GetNxtCtrlPointIdxByDistance(loop.Distance - 1f));
			// A negative distance wraps too: -Distance + 5 lands at 5, between points 0 and 1.
			Assert.Equal(1, loop.GetNxtCtrlPointIdxByDistance(-loop.Distance + 5f));
		}

		[Fact]
		public void TriggersEnterFromOutsideAndScaleBySpeedOffsets()
		{
			TestGame.Reset();
			CSplineObject spline = MakeSpline("Track", Vector3.zero, new Vector3(20f, 0f, 0f));
			CSplineTrigger range = new GameObject("Range").AddComponent<CSplineTrigger>();
			range.spline = spline;
			range.fStartDist = 5f;
			range.fEndDist = 8f;
			// The trigger only fires when the last progress is before the start and the current
			// progress is within the range. It does not fire from inside, when a step skips the
			// whole range, on another spline, or while inactive.
			Assert.False(range.CheckEnterTrigger(spline, 5.5f, 6f, out _)); // already inside
			Assert.False(range.CheckEnterTrigger(spline, 4f, 9f, out _));   // jumped over the range
			Assert.False(range.CheckEnterTrigger(MakeSpline("Other", Vector3.zero, Vector3.one), 4f, 6f, out _));
			Assert.Equal(-1f, range.CheckTriggerElapsedFactor(null, 6f));
			range.gameObject.SetActive(false);
			Assert.False(range.CheckEnterTrigger(spline, 4f, 6f, out _));

			CSplineTrigger point = new GameObject("Point").AddComponent<CSplineTrigger>();
			point.spline = spline;
			point.bSinglePointTrigger = true;
			point.fStartDist = 10f;
			// A single-point trigger fires when a step crosses its point. Its elapsed factor is 1.
			Assert.True(point.CheckEnterTrigger(spline, 4f, 15f, out float start));
			Assert.Equal(10f, start);
			Assert.Equal(1f, point.CheckTriggerElapsedFactor(spline, 0f));
			point.vAnimOffsets = new[] { new Vector2(1f, 1f), new Vector2(4f, 2f) };
			// Offset (4,2) around the point 10 gives the window 10 - 4 = 6 to 10 + 2 = 12.
			// Progress 9 is then (9 - 6) / (12 - 6) = 0.5 of the way.
			point.iUseOffsetIdx = 7; // clamped to the last offset: window 6..12
			Assert.True(point.CheckEnterTrigger(spline, 5f, 6f, out start));
			Assert.Equal(6f, start);
			Assert.Equal(0.5f, point.CheckTriggerElapsedFactor(spline, 9f));
			Assert.Equal(new[] { 6f, 12f }, new[] { point.GetOffsetStartDistance(1), point.GetOffsetEndDistance(1) });
			ToolScene.Near(spline.GetPointByDistance(12f), point.GetOffsetEndPos(1));
			// An offset index past the array gives Vector3.zero.
			Assert.Equal(Vector3.zero, point.GetOffsetStartPos(2));
		}

		[Fact]
		public void ObjectSnapsToTheGroundMeshOrTheColliderBelow()
		{
			TestGame.Reset();
			MeshFilter ground = new GameObject("Ground").AddComponent<MeshFilter>();
			ground.transform.position = new Vector3(0f, 0.5f, 0f);
			// A flat 10 by 10 quad centred at x = 0, z = 0 and raised to y 0.5. The walker lands
			// 0.1 above it, at y 0.6.
			ground.sharedMesh = new Mesh { vertices = new[] { new Vector3(-5f, 0f, -5f), new Vector3(5f, 0f, -5f), new Vector3(5f, 0f, 5f), new Vector3(-5f, 0f, 5f) }, triangles = new[] { 0, 2, 1, 0, 3, 2 } };
			CObjectToGround walker = new GameObject("Walker").AddComponent<CObjectToGround>();
			walker.GroundMesh = ground;
			walker.transform.position = new Vector3(1f, 0.8f, 2f);
			EnginePlayer.Step();
			ToolScene.Near(new Vector3(1f, 0.6f, 2f), walker.transform.position);
			// x = 7 is outside the quad's ±5, so the walker keeps its height.
			walker.transform.position = new Vector3(7f, 0.8f, 2f); // beside the mesh: stays
			EnginePlayer.Step();
			ToolScene.Near(new Vector3(7f, 0.8f, 2f), walker.transform.position);

			BoxCollider box = new GameObject("Rock").AddComponent<BoxCollider>();
			box.transform.position = new Vector3(7f, 0f, 2f);
			walker.UsePhysicsRay = true;
			EnginePlayer.Step();
			// The default box of size 1 at y 0 has its top at 0.5. The physics ray puts the walker
			// at 0.6, again 0.1 above the surface.
			ToolScene.Near(new Vector3(7f, 0.6f, 2f), walker.transform.position);
			Assert.False(walker.ProcessHitTest(new Vector3(20f, 0f, 0f), out _));
		}

		[Fact]
		public void CatmullRomBehaviourInterpolatesMeasuresArcLengthAndBuildsItsMesh()
		{
			TestGame.Reset();
			CSplineBehaviour track = new GameObject("Track_1_2").AddComponent<CSplineBehaviour>();
			// The first and last points only shape the ends. Interpolate runs from the second
			// point (t = 0) to the fourth (t = 1), passing the middle point at t = 0.5.
			track.Spline = new CSplineCatmullRom(new Vector3(-1f, 0f, 0f), Vector3.zero, new Vector3(2f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(11f, 0f, 0f));
			ToolScene.Near(Vector3.zero, track.Interpolate(0f));
			ToolScene.Near(new Vector3(2f, 0f, 0f), track.Interpolate(0.5f));
			ToolScene.Near(new Vector3(10f, 0f, 0f), track.Interpolate(1f));
			Assert.Equal(10f, track.GetSplineLength(), 2);
			// Interpolate's t is per segment, so 0.5 gives x = 2. InterpolateNormalized goes by
			// arc length, so 0.5 of the length 10 gives x ≈ 5.
			Assert.Equal(5f, track.InterpolateNormalized(0.5f).x, 1);
			// The tangent at the start is (P2 - P0) / 2 = (2 - (-1)) / 2 = 1.5 along x.
			ToolScene.Near(new Vector3(1.5f, 0f, 0f), track.Spline.Velocity(0f));

			track.transform.position = new Vector3(0f, 5f, 0f);
			track.Flags = CSplineBehaviour.EFlags.LOCALSPACE;
			// LOCALSPACE adds the transform position (0,5,0) to the curve point.
			ToolScene.Near(new Vector3(2f, 5f, 0f), track.Interpolate(0.5f));

			track.MeshParameters = new CSplineBehaviour.CMeshParameters { m_Enabled = true, m_Subdivisions = 4, m_Width = 2f };
			track.CreateMesh();
			Mesh mesh = track.GetComponent<MeshFilter>().mesh;
			Assert.NotNull(track.GetComponent<MeshRenderer>());
			// 4 subdivisions give 5 cross-sections of 2 vertices each (10 vertices), and 4 quads
			// of 2 triangles each (24 indices). The vertices lie ±1 off the curve, since the width
			// is 2.
			Assert.Equal(10, mesh.vertices.Length);
			Assert.Equal(24, mesh.triangles.Length);
			ToolScene.Near(new Vector3(0f, 0f, -1f), mesh.vertices[0]);
			ToolScene.Near(new Vector3(10f, 0f, 1f), mesh.vertices[9]);
			Assert.Equal(new Vector2(0f, 1f), mesh.uv[9]);

			Vector3 quarter = track.Spline.Interpolate(0.25f);
			track.AddControlPoint(0.25f);
			Assert.Equal(6, track.Spline.Points.Length);
			// AddControlPoint inserts the curve point at t = 0.25 as index 2, and
			// RemoveControlPoint(2) takes it out again.
			ToolScene.Near(quarter, track.Spline.Points[2]);
			track.RemoveControlPoint(2);
			ToolScene.Near(new Vector3(2f, 0f, 0f), track.Spline.Points[2]);
			track.RecreateControlPoints(4, false);
			Assert.Equal(7, track.Spline.Points.Length);
			ToolScene.Near(new Vector3(2f, 0f, 0f), track.Spline.Points[3]);
		}
	}
}
