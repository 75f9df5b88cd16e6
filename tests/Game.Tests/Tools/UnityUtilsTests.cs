/*
 * Exercises CUnityUtils on objects built inside each test. The first test checks name searches,
 * component collection, a parent lookup and recursive layer setting on WorldMap > Tracks >
 * Track_1_2 > Rock. The second derives world bounds from a scaled mesh plus a child, and from the
 * first box collider below an object. The third round-trips values through one stream, then checks
 * angles, stable sorting and shuffle coverage.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// CUnityUtils: hierarchy searches, world bounds, vector streams, angles, sorting and shuffling
	public class UnityUtilsTests
	{
		[Fact]
		public void HierarchyHelpersFindByNameAndWalkTheTree()
		{
			TestGame.Reset();
			GameObject map = new GameObject("WorldMap");
			GameObject tracks = new GameObject("Tracks");
			tracks.transform.SetParent(map.transform);
			CSplineBehaviour track = new GameObject("Track_1_2").AddComponent<CSplineBehaviour>();
			track.transform.SetParent(tracks.transform);
			GameObject rock = new GameObject("Rock");
			rock.transform.SetParent(track.transform);
			BoxCollider[] boxes = { map.AddComponent<BoxCollider>(), rock.AddComponent<BoxCollider>() };

			// Rock sits three levels below map, so the name search reaches grandchildren and
			// deeper.
			Assert.Same(rock, CUnityUtils.FindGameObject(map, "Rock"));
			Assert.Same(track, CUnityUtils.FindScript<CSplineBehaviour>(map, "Track_1_2", true));
			// The bool decides a miss: false returns null, true raises an assertion failure.
			Assert.Null(CUnityUtils.FindScript<CSplineBehaviour>(map, "Track_2_3", false));
			Assert.Throws<AssertionFailedException>(() => CUnityUtils.FindScript<CSplineBehaviour>(map, "Track_2_3", true));
			Assert.Same(track, CUnityUtils.FindScriptInParent<CSplineBehaviour>(rock));
			// A null name collects every box in the tree, parent first; a name keeps only that
			// object's boxes.
			Assert.Equal(boxes, CUnityUtils.FindScripts<BoxCollider>(map, null));
			Assert.Equal(new[] { boxes[1] }, CUnityUtils.FindScripts<BoxCollider>(map, "Rock"));
			List<BoxCollider> visited = new List<BoxCollider>();
			// The name filter limits the visit to WorldMap's own box.
			CUnityUtils.ForEachComponent<BoxCollider>(map, visited.Add, "WorldMap");
			Assert.Equal(new[] { boxes[0] }, visited);
			CUnityUtils.SetLayerRecursive(map, 30);
			Assert.All(new[] { map, tracks, track.gameObject, rock }, _go => Assert.Equal(30, _go.layer));
		}

		[Fact]
		public void BoundsCoverMeshesAndChildrenInWorldSpaceOrTheFirstBox()
		{
			TestGame.Reset();
			GameObject statue = new GameObject("Statue");
			statue.transform.position = new Vector3(10f, 0f, 0f);
			statue.transform.localScale = new Vector3(2f, 2f, 2f);
			// Mesh x and y run from -0.5 to 0.5, so scale 2 at position 10 covers x 9 to 11 and y
			// -1 to 1.
			statue.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) } };
			GameObject flag = new GameObject("Flag");
			flag.transform.SetParent(statue.transform);
			flag.transform.position = new Vector3(16f, 0f, 0f);
			// Flag has no mesh, yet its position at x 16 still widens the max to 16.
			Bounds all = CUnityUtils.GetObjectBoundsWithChildrenWorldSpace(statue);
			ToolScene.Near(new Vector3(9f, -1f, 0f), all.min);
			ToolScene.Near(new Vector3(16f, 1f, 0f), all.max);

			Bounds box = new Bounds();
			Assert.False(CUnityUtils.GetObjectBoundsWorldSpaceByFirstBoxCollider(statue, ref box));
			// The box is found on the child and centred on Flag's position, and it keeps its own
			// size (1,4,1) although Flag inherits scale 2.
			flag.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
			Assert.True(CUnityUtils.GetObjectBoundsWorldSpaceByFirstBoxCollider(statue, ref box));
			ToolScene.Near(new Vector3(16f, 0f, 0f), box.center);
			ToolScene.Near(new Vector3(1f, 4f, 1f), box.size);
		}

		[Fact]
		public void VectorsStreamBackAnglesAreSignedAndListsSortAndShuffle()
		{
			MemoryStream stream = new MemoryStream();
			CUnityUtils.WriteToStream(stream, new Vector2(1f, 2f));
			CUnityUtils.WriteToStream(stream, new Vector3(3f, 4f, 5f));
			CUnityUtils.WriteToStream(stream, new Vector4(6f, 7f, 8f, 9f));
			CUnityUtils.WriteToStream(stream, new Color(0.1f, 0.2f, 0.3f, 0.4f));
			CUnityUtils.WriteToStream(stream, new[] { Vector3.up, Vector3.left });
			CUnityUtils.WriteToStream(stream, (Color[])null);
			// Reads follow the write order and types. Ending at stream.Length shows that each read
			// consumes exactly what its write produced, and the null array reads back empty.
			stream.Position = 0;
			Assert.Equal(new Vector2(1f, 2f), CUnityUtils.ReadFromStreamVector2(stream));
			Assert.Equal(new Vector3(3f, 4f, 5f), CUnityUtils.ReadFromStreamVector3(stream));
			Assert.Equal(new Vector4(6f, 7f, 8f, 9f), CUnityUtils.ReadFromStreamVector4(stream));
			Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), CUnityUtils.ReadFromStreamColor(stream));
			Assert.Equal(new[] { Vector3.up, Vector3.left }, CUnityUtils.ReadFromStreamVector3Array(stream));
			Assert.Empty(CUnityUtils.ReadFromStreamColorArray(stream));
			Assert.Equal(stream.Length, stream.Position);

			// Counterclockwise is positive. The trailing 3 is decimal places.
			Assert.Equal(-90f, CUnityUtils.AngleSigned(new Vector2(1f, 0f), new Vector2(0f, -1f)), 3);
			Assert.Equal(90f, CUnityUtils.AngleSigned(new Vector2(1f, 0f), new Vector2(0f, 1f)), 3);
			// With the flag set, 60 gives the unit vector at 120 degrees from +x.
			ToolScene.Near(new Vector3(-0.5f, 0.866f, 0f), CUnityUtils.GetDirectionFromAngle(60f, true));
			// (-1,-1) gives -135, its atan2 angle from +x, with the second flag set, but 45 with
			// only the first.
			Assert.Equal(-135f, CUnityUtils.GetAngleFromDirection(new Vector3(-1f, -1f, 0f), false, true), 3);
			Assert.Equal(45f, CUnityUtils.GetAngleFromDirection(new Vector3(-1f, -1f, 0f), true), 3);

			// insertion sort keeps equal keys in order
			List<string> words = new List<string> { "bb", "a", "cc", "d" };
			// Lengths 2,1,2,1 sort to a,d,bb,cc, and a stays before d as in the input.
			CUnityUtils.InsertionSort(words, (_a, _b) => _a.Length - _b.Length);
			Assert.Equal(new[] { "a", "d", "bb", "cc" }, words);
			// every order of three can come out of a shuffle (the last element may also stay in place)
			HashSet<string> orders = new HashSet<string>();
			for (int i = 0; i < 300; i++)
			{
				List<int> list = new List<int> { 1, 2, 3 };
				list.ShuffleUnity();
				// Concat turns each list into a key such as "312", so the set counts distinct
				// orders.
				orders.Add(string.Concat(list));
			}
			Assert.Equal(6, orders.Count);
		}
	}
}
