/*
 * Tests for TextureRenderInfoComponent. When activated, it renders its object into a
 * RenderTexture, kept in the static s_PrecacheList and fetched by object name. If a
 * TextureRenderBaseComponent exists, its preview camera and light frame a copy of the object at
 * the origin. Otherwise a temporary "TextureRenderCamera" does the render and is gone a frame
 * later. Each test clears the static cache first so images from earlier tests cannot answer its
 * lookups.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// TextureRenderInfoComponent renders its object once into a texture, framed by the preview camera, cached by name
	public class TexturePreviewTests
	{
		/// <summary>
		/// The object starts inactive so tests can change RenderInfo before activation triggers the
		/// render. Its box collider (centre 0,1,0, edge 2, at position 3,0,0) sets what is framed.
		/// </summary>
		static TextureRenderInfoComponent MakeCrystal(string _name)
		{
			TextureRenderInfoComponent crystal = ToolScene.Inactive<TextureRenderInfoComponent>(_name);
			crystal.transform.position = new Vector3(3f, 0f, 0f);
			BoxCollider box = crystal.gameObject.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(2f, 2f, 2f);
			return crystal;
		}

		[Fact]
		public void ObjectIsFramedByThePreviewCameraAndCachedByName()
		{
			TestGame.Reset();
			TextureRenderInfoComponent.s_PrecacheList.Clear();
			TextureRenderBaseComponent stage = new GameObject("PreviewStage").AddComponent<TextureRenderBaseComponent>();
			stage.m_PreviewCamera = new GameObject("PreviewCamera").AddComponent<Camera>();
			stage.m_Light = new GameObject("PreviewLight").AddComponent<Light>();
			TextureRenderInfoComponent crystal = MakeCrystal("Crystal");
			crystal.gameObject.SetActive(true);

			RenderTexture image = TextureRenderInfoComponent.TryFetchPrecacheImage(crystal.gameObject);
			Assert.NotNull(image);
			// 128 by 128 is the size when RenderInfo is left alone; the second test sets width 64.
			Assert.Equal(new[] { 128, 128 }, new[] { image.width, image.height });
			Camera cam = stage.m_PreviewCamera;
			Assert.Same(image, cam.targetTexture);
			// int.MinValue has only bit 31 set, so the preview camera sees layer 31 alone.
			Assert.Equal(int.MinValue, cam.cullingMask);
			// the copy is rendered at the origin: its box (centre 0,1,0, edge 2) fills a 60 degree view from 3.232 away
			Vector3 centre = new Vector3(0f, 1f, 0f);
			Assert.Equal(3.232f, Vector3.Distance(cam.transform.position, centre), 3);
			ToolScene.Near((centre - cam.transform.position).normalized, cam.transform.forward);
			// The light is placed at the camera position.
			ToolScene.Near(cam.transform.position, stage.m_Light.transform.position);
			EnginePlayer.Step();
			Assert.Null(GameObject.Find("Crystal(Clone)"));
			// After a frame the rendered copy is gone, and the original was never moved off layer
			// 0.
			Assert.Equal(0, crystal.gameObject.layer);

			// another object of that name (an instance) gets the cached image without a new render
			cam.transform.position = Vector3.zero;
			// Instantiate names the copy "Crystal(Clone)", and the lookup still returns the cached
			// image. Because the camera is left at the origin, no new framing took place.
			GameObject copy = Object.Instantiate(crystal.gameObject);
			Assert.Same(image, TextureRenderInfoComponent.TryFetchPrecacheImage(copy));
			Assert.Equal(Vector3.zero, cam.transform.position);
		}

		[Fact]
		public void WithoutAPreviewStageItsOwnCameraRendersAndGoes()
		{
			TestGame.Reset();
			TextureRenderInfoComponent.s_PrecacheList.Clear();
			TextureRenderInfoComponent gem = MakeCrystal("Gem");
			gem.RenderInfo.Width = 64;
			gem.gameObject.SetActive(true);
			Assert.NotNull(GameObject.Find("TextureRenderCamera"));
			EnginePlayer.Step();
			Assert.Null(GameObject.Find("TextureRenderCamera"));
			Assert.Equal(64, TextureRenderInfoComponent.TryFetchPrecacheImage(gem.gameObject).width);

			Assert.Null(TextureRenderInfoComponent.TryFetchPrecacheImage(null));
			// A lookup needs the component as well as the name: a plain object named "Gem" gets
			// null, and so does the real object once renamed.
			Assert.Null(TextureRenderInfoComponent.TryFetchPrecacheImage(new GameObject("Gem")));
			gem.name = "Renamed";
			Assert.Null(TextureRenderInfoComponent.TryFetchPrecacheImage(gem.gameObject));
			// A 128 by 64 target for this RenderInfo, whose width is 64, makes the constructor
			// throw.
			Assert.Throws<System.InvalidOperationException>(() => new TextureRenderer(gem.RenderInfo, new RenderTexture(128, 64, 16)));

			// the same framing placed on any camera, turned by an extra yaw
			Camera cam = new GameObject("ShopCamera").AddComponent<Camera>();
			TextureRenderer.AdjustToPreview(null, cam, gem.gameObject, 90f);
			Vector3 centre = new Vector3(3f, 1f, 0f);
			// The framed centre is the object position plus the box centre, (3,1,0). The camera
			// sits at the polar position (225°, 1, 3.232) around it and looks at it.
			ToolScene.Near(TextureRenderer.CalcWorldPosFromPolar(new Vector3(225f, 1f, 3.232f), centre), cam.transform.position);
			ToolScene.Near((centre - cam.transform.position).normalized, cam.transform.forward);
			// LimitPolarAngles wraps each angle into 0..360 (-90 to 270, 370 to 10) and returns
			// them in radians.
			ToolScene.Near(new Vector3(270f, 10f, 0f) * Mathf.Deg2Rad, TextureRenderer.LimitPolarAngles(new Vector3(-90f, 370f, 0f)));
		}
	}
}
