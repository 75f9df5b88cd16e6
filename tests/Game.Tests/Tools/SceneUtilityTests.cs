/*
 * Tests for CSceneManager, CTransformSyncer and CMeshCombiner. CSceneManager is registered through
 * the master manager and picks up an activated CSceneControl. Its device quality test lowers
 * CustomPerformanceIndex, which scales the emission of the control's particle effects by priority.
 * CTransformSyncer copies a target's position and chosen parts each frame. CMeshCombiner merges
 * its children's meshes into world-space meshes, one per group, which the Combined helper reads
 * through reflection.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// CSceneManager with the scene's CSceneControl (performance index -> effect quality), CTransformSyncer, CMeshCombiner
	public class SceneUtilityTests
	{
		// the combiner's group holder: the game declares IMeshCombinerParams for its scenes' parts but ships none
		public class CombinerGroup : MonoBehaviour, IMeshCombinerParams
		{
			/// <summary>
			/// GetCombinerGroup returns this number. The combiner only splits by it once
			/// UpdateMeshes is given this type.
			/// </summary>
			public int m_Group;
			public int GetCombinerGroup() { return m_Group; }
		}

		[Fact]
		public void DeviceTestLowersThePerformanceIndexAndScalesTheSceneEffectsByPriority()
		{
			TestGame.Reset();
			// AddManager creates the manager under the master manager, and CSceneManager.Instance
			// then points to it.
			CSceneManager scenes = CDralaviaMasterManager.Instance.AddManager<CSceneManager>("SceneManager");
			Assert.Same(scenes, CSceneManager.Instance);
			// The control starts inactive so its three effect lists are set before activation. One
			// frame after activation, the scene manager holds it as SceneControl.
			CSceneControl control = ToolScene.Inactive<CSceneControl>("SceneControl");
			ParticleSystem high = new GameObject("Waterfall").AddComponent<ParticleSystem>();
			ParticleSystem normal = new GameObject("Smoke").AddComponent<ParticleSystem>();
			ParticleSystem low = new GameObject("Fireflies").AddComponent<ParticleSystem>();
			control.HighPrioEffects = new[] { high.gameObject };
			control.NormalPrioEffects = new[] { normal.gameObject };
			control.LowPrioEffects = new[] { low.gameObject };
			control.gameObject.SetActive(true);
			EnginePlayer.Step();
			Assert.Same(control, scenes.SceneControl);

			// a device that shows 20 frames a second: every frame takes 1/20 s of game time
			Time.timeScale = 3f;
			// Speed 5 in the spline test reaches 10 after 120 frames, so a frame is 1/60 s. With
			// timeScale 3, each frame of the quality test is 1/20 s of game time.
			scenes.StartDeviceQualityTest();
			EnginePlayer.RunFrames(110);
			Time.timeScale = 1f;
			// This is the measured index. The setter clamps every later value to it.
			Assert.Equal(0.667f, scenes.CustomPerformanceIndex, 2);
			float[] Rates() => new[] { high.emission.rateOverTimeMultiplier, normal.emission.rateOverTimeMultiplier, low.emission.rateOverTimeMultiplier };
			// Values are rounded to two decimals before comparing. The higher the priority, the
			// more of its rate an effect keeps.
			Assert.Equal(new[] { 8.33f, 7.77f, 6.67f }, Rates().Select(r => (float)System.Math.Round(r, 2)));

			scenes.CustomPerformanceIndex = 1f; // never above the measured index
			Assert.Equal(0.667f, scenes.CustomPerformanceIndex, 2);
			scenes.CustomPerformanceIndex = 0.4f; // at the minimum: low priority effects are switched off
			// At 0.4 the low-priority effect is switched off, so its reported rate of 10 is no
			// longer the lowest.
			Assert.Equal(new[] { 5f, 3.3f, 10f }, Rates().Select(r => (float)System.Math.Round(r, 2)));
			Assert.False(low.gameObject.activeSelf);
			// 0.8 is clamped to the measured 0.667. The low effect comes back on, and all rates
			// match those at 0.667 again.
			scenes.CustomPerformanceIndex = 0.8f;
			Assert.True(low.gameObject.activeSelf);
			Assert.Equal(new[] { 8.33f, 7.77f, 6.67f }, Rates().Select(r => (float)System.Math.Round(r, 2)));
		}

		[Fact]
		public void TransformSyncerCopiesTheChosenPartsEachFrame()
		{
			TestGame.Reset();
			Transform bone = new GameObject("HandBone").transform;
			CTransformSyncer weapon = ToolScene.Inactive<CTransformSyncer>("Weapon");
			// The syncer starts inactive so its target and settings are in place before its first
			// frame.
			weapon.ModifyTransform(bone);
			// FromJsonOverwrite sets only m_Rotation and leaves the other serialized fields as
			// they are.
			JsonUtility.FromJsonOverwrite("{\"m_Rotation\":true}", weapon);
			weapon.gameObject.SetActive(true);
			bone.position = new Vector3(1f, 2f, 3f);
			bone.rotation = Quaternion.Euler(0f, 90f, 0f);
			bone.localScale = new Vector3(2f, 2f, 2f);
			EnginePlayer.Step();
			ToolScene.Near(bone.position, weapon.transform.position);
			ToolScene.Near(bone.forward, weapon.transform.forward);
			// Scale is not among the synced parts, so the bone's scale of 2 is not copied.
			Assert.Equal(Vector3.one, weapon.transform.localScale);
			weapon.ModifyTransform(null); // keeps its target
			bone.position = Vector3.zero;
			EnginePlayer.Step();
			Assert.Equal(Vector3.zero, weapon.transform.position);

			CTransformSyncer loose = new GameObject("Loose").AddComponent<CTransformSyncer>(); // no target: asserts, then stays put
			loose.transform.position = Vector3.one;
			EnginePlayer.Step();
			Assert.Equal(Vector3.one, loose.transform.position);
		}

		/// <summary>
		/// Reads the private m_GroupedMeshs dictionary keyed by group number. Keys are ordered from
		/// highest to lowest, so group 1 comes before -1, and each entry's private m_Mesh is
		/// returned.
		/// </summary>
		static Mesh[] Combined(CMeshCombiner _combiner)
		{
			IDictionary groups = (IDictionary)typeof(CMeshCombiner).GetField("m_GroupedMeshs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_combiner);
			return groups.Keys.Cast<int>().OrderBy(k => -k).Select(k => (Mesh)groups[k].GetType().GetField("m_Mesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(groups[k])).ToArray();
		}

		[Fact]
		public void MeshCombinerBatchesTheChildMeshesPerGroupInWorldSpace()
		{
			TestGame.Reset();
			CMeshCombiner combiner = new GameObject("Decoration").AddComponent<CMeshCombiner>();
			Mesh shard = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
			MeshRenderer[] renderers = new MeshRenderer[3];
			int[] groups = { 1, 1, -1 };
			// Three one-triangle rocks sit at x = 0, 5 and 10. The first two are in group 1 and
			// the third in group -1.
			for (int i = 0; i < 3; i++)
			{
				GameObject rock = new GameObject("Rock" + i);
				rock.transform.SetParent(combiner.transform);
				rock.transform.position = new Vector3(5f * i, 0f, 0f);
				rock.AddComponent<MeshFilter>().sharedMesh = shard;
				renderers[i] = rock.AddComponent<MeshRenderer>();
				rock.AddComponent<CombinerGroup>().m_Group = groups[i];
			}
			// On the first frame all children go into one mesh regardless of group. That gives 3
			// triangles × 3 = 9 vertices with indices 0..8 in order.
			EnginePlayer.Step();
			Mesh[] all = Combined(combiner);
			Assert.Single(all);
			Assert.Equal(9, all[0].vertices.Length);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, all[0].triangles);
			// Vertex 7 is the second corner (Vector3.right) of the rock at x = 10. It reads
			// (11,0,0), so vertices are in world space.
			ToolScene.Near(new Vector3(11f, 0f, 0f), all[0].vertices[7]);
			Assert.All(renderers, _r => Assert.False(_r.enabled));

			// Grouping by CombinerGroup takes effect on the next frame. Group 1 gets 6 vertices
			// and group -1 gets 3.
			combiner.UpdateMeshes(typeof(CombinerGroup));
			EnginePlayer.Step();
			Mesh[] split = Combined(combiner);
			Assert.Equal(new[] { 6, 3 }, split.Select(m => m.vertices.Length));
			// Vertex 2 of the group -1 mesh is the forward corner of the rock at x = 10.
			ToolScene.Near(new Vector3(10f, 0f, 1f), split[1].vertices[2]);
		}
	}
}
