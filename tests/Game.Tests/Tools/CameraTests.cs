using Cinemachine;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// The arena camera rig (CCameraInterface and its focus/orbit parts), CPolarCam on CPolarSystem, CAdvCameraController
	public class CameraTests
	{
		[Fact]
		public void CameraRigFocusesFollowsOrbitsAndFramesInThePlayerLoop()
		{
			TestGame.Reset();
			GameObject rig = new GameObject("CameraRig");
			Transform camTarget = new GameObject("CamTarget").transform;
			BoxCollider bounds = new GameObject("CamBounds").AddComponent<BoxCollider>();
			bounds.transform.position = new Vector3(0f, 2f, 0f);
			bounds.size = new Vector3(40f, 1f, 40f);
			CCameraInterface cams = rig.AddComponent<CCameraInterface>();
			cams.m_camAutoFocus = rig.AddComponent<CCamAutoFocus>();
			cams.m_camAutoFocus.m_camTarget = camTarget;
			cams.m_camAutoFocus.m_bounds = bounds;
			cams.m_camAutoFocus.enabled = false;
			cams.m_camMovableFocus = rig.AddComponent<CCamMovableFocus>();
			cams.m_camMovableFocus.m_camTarget = camTarget;
			cams.m_camEntityOrbiter = rig.AddComponent<CCamEntityOrbiter>();
			cams.m_camEntityOrbiter.m_cam = new GameObject("OrbitCam").AddComponent<CinemachineVirtualCamera>();
			cams.m_camEntityOrbiter.m_focusTarget = new GameObject("OrbitTarget").transform;
			cams.m_camMultiFocus = rig.AddComponent<CCamMultiFocus>();
			cams.m_camMultiFocus.m_cam = new GameObject("GroupCam").AddComponent<CinemachineVirtualCamera>();
			cams.m_camMultiFocus.m_targetGroup = new GameObject("TargetGroup").AddComponent<CinemachineTargetGroup>();
			cams.m_camMultiFocus.m_cam.gameObject.SetActive(false);

			// focus: glides at the bounds' height, then lands on the position and calls back once
			int completed = 0;
			cams.FocusPosition(new Vector3(10f, 0f, 4f), () => completed++, 2f);
			EnginePlayer.RunFrames(15);
			ToolScene.Near(new Vector3(5f, 2f, 2f), camTarget.position, 0.05f);
			Assert.Equal(0, completed);
			EnginePlayer.RunFrames(20);
			Assert.Equal(1, completed);
			Assert.False(cams.m_camAutoFocus.enabled);
			ToolScene.Near(new Vector3(10f, 0f, 4f), camTarget.position);

			// follow: the target tracks a moving unit every frame
			Transform mover = new GameObject("Mover").transform;
			cams.FocusMovingTarget(mover);
			mover.position = new Vector3(-3f, 0f, 7f);
			EnginePlayer.Step();
			ToolScene.Near(mover.position, camTarget.position);

			// orbit and frame: the orbit camera centres the entity, the group camera frames all targets
			Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
			a.position = new Vector3(1f, 0f, 1f);
			cams.OrbitTarget(a);
			ToolScene.Near(a.position, cams.m_camEntityOrbiter.m_focusTarget.position);
			Assert.True(cams.m_camEntityOrbiter.m_cam.gameObject.activeSelf);
			cams.FocusTargets(new[] { a, b });
			CinemachineTargetGroup.Target[] group = cams.m_camMultiFocus.m_targetGroup.m_Targets;
			Assert.Equal(new[] { a, b }, new[] { group[0].target, group[1].target });
			Assert.Equal(3f, group[1].radius);
			Assert.True(cams.m_camMultiFocus.m_cam.gameObject.activeSelf);
		}

		[Fact]
		public void PolarCamMovesOnTheSphereZoomsAndScrollsOnlyWhenZoomed()
		{
			TestGame.Reset();
			CPolarSystem globe = new GameObject("Globe").AddComponent<CPolarSystem>();
			globe.transform.position = new Vector3(0f, 1f, 0f);
			globe.Init();
			CPolarCam cam = new GameObject("PolarCam").AddComponent<CPolarCam>();
			cam.MoveTo4(new Vector4(0f, 1f, 5f, 0f), 1f);
			Assert.False(cam.IsAnimating); // no polar system yet: nothing moves
			cam.PolarSystem = globe;
			cam.CamRadius = 10f;
			cam.BaseViewCoords = new Vector4(0f, Mathf.PI / 2f, 10f, 0f);
			cam.SetToInitialView(-1f);
			ToolScene.Near(new Vector3(10f, 1f, 0f), cam.transform.position);
			ToolScene.Near(Vector3.left, cam.transform.forward);

			// a timed move towards a point: on the way while it animates, on the target's line of sight and zoomed when done
			GameObject continent = new GameObject("Continent");
			continent.transform.position = new Vector3(0f, 1f, 3f);
			cam.MoveTo2(globe.FetchPolarCoords2(continent), 0.5f, 6f);
			Assert.True(cam.IsAnimating);
			EnginePlayer.RunFrames(10);
			Assert.True(cam.IsAnimating && !cam.IsZoomed);
			Assert.InRange(cam.CurPolarCoords.z, 6.1f, 9.9f);
			EnginePlayer.RunFrames(25);
			Assert.False(cam.IsAnimating);
			Assert.True(cam.IsZoomed);
			ToolScene.Near(new Vector3(0f, 1f, 6f), cam.transform.position);
			ToolScene.Near(new Vector3(0f, 0f, -1f), cam.transform.forward);

			// scrolling moves the zoomed view within its limits (azimuth 69..105 degrees)
			cam.AddScrollValue(new Vector2(-1000f, 0f));
			EnginePlayer.RunFrames(20);
			Assert.Equal(105f, cam.CurPolarCoords.x * Mathf.Rad2Deg, 2);
			cam.SetToInitialView(-1f);
			Assert.False(cam.IsZoomed);
			Vector4 before = cam.CurPolarCoords;
			cam.AddScrollValue(new Vector2(50f, 50f));
			Assert.Equal(before, cam.CurPolarCoords);
		}

		[Fact]
		public void AdvCameraWaitsUntilTheCameraStopsAndHidesOverheadIconsPerReason()
		{
			TestGame.Reset();
			CAdvCameraController controller = new GameObject("AdvCamera").AddComponent<CAdvCameraController>();
			Assert.Same(controller, CAdvCameraController.CurrentInstance);
			Assert.Null(controller.GetCurrentCamera()); // no brain yet
			bool noCamCallback = false;
			controller.WhenCameraStoppedMoving(() => noCamCallback = true);
			EnginePlayer.RunFrames(15);
			Assert.True(noCamCallback);

			GameObject camObject = new GameObject("Main Camera") { tag = "MainCamera" };
			Camera cam = camObject.AddComponent<Camera>();
			CinemachineBrain brain = camObject.AddComponent<CinemachineBrain>();
			Assert.Same(camObject, controller.GetCurrentCamera());

			// the callback comes only once the camera has kept still between two checks (0.2 s apart)
			int stoppedAt = -1;
			controller.WhenCameraStoppedMoving(() => stoppedAt = Time.frameCount);
			for (int i = 0; i < 60; i++)
			{
				camObject.transform.position += new Vector3(0.1f, 0f, 0f);
				EnginePlayer.Step();
			}
			Assert.Equal(-1, stoppedAt);
			EnginePlayer.RunFrames(40);
			Assert.True(stoppedAt > 60);

			// overhead icons (layer 20) stay hidden while any reason holds; applied two frames after a change
			controller.SetOverheadIconLayerVisible(false, CAdvCameraController.EOverheadHideReason.QUEST_DIALOG);
			controller.SetOverheadIconLayerVisible(false, CAdvCameraController.EOverheadHideReason.SCREEN_FADE);
			EnginePlayer.Step();
			Assert.NotEqual(0, cam.cullingMask & (1 << 20));
			EnginePlayer.Step();
			Assert.Equal(0, cam.cullingMask & (1 << 20));
			controller.SetOverheadIconLayerVisible(true, CAdvCameraController.EOverheadHideReason.QUEST_DIALOG);
			EnginePlayer.RunFrames(3);
			Assert.Equal(0, cam.cullingMask & (1 << 20));
			controller.SetOverheadIconLayerVisible(true, CAdvCameraController.EOverheadHideReason.SCREEN_FADE);
			EnginePlayer.RunFrames(3);
			Assert.NotEqual(0, cam.cullingMask & (1 << 20));

			// teleport cuts instead of blending, then puts the blend back
			CinemachineBlendDefinition blend = brain.m_DefaultBlend;
			controller.Teleport();
			Assert.Equal(CinemachineBlendDefinition.Style.Cut, brain.m_DefaultBlend.m_Style);
			EnginePlayer.RunFrames(4);
			Assert.Equal(blend.m_Style, brain.m_DefaultBlend.m_Style);
			Assert.True(camObject.activeSelf);
		}
	}
}
