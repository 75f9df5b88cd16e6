using Game;
using UnityEngine;
using Xunit;
using static SceneKit;
using static TestGame;

// A CShotRenderer (RawImage) asks the boot's CEntityShotLogic for its shot prefab, which the entity-shot scene's
// CShotInstances puts on a layer of its own; the shot's camera renders into the texture that the RawImage shows.
public class EntityShotTests
{
	// a RawImage that shows the entity shot prefab _shotId (a Resources path)
	static CShotRenderer ShotRenderer(string _name, string _shotId)
	{
		GameObject go = new GameObject(_name);
		go.AddComponent<RectTransform>();
		go.SetActive(false);
		CShotRenderer r = go.AddComponent<CShotRenderer>();
		r.m_type = CShotRenderer.EReferenceMode.PrefabResourcePath;
		r.m_entityShotId = _shotId;
		go.SetActive(true);
		return r;
	}

	[Fact]
	public void ShotRendersIntoTheRawImage()
	{
		TestGame.NewSaveFolder();
		Boot(30, SceneObjects.Boot);
		CShotRenderer renderer = ShotRenderer("Pack", "EntityShots/MiniUnpack");
		renderer.rectTransform.sizeDelta = new Vector2(128, 64);
		CEntityShot shot = renderer.ShotInstance;
		Assert.IsType<CEntityShotMiniUnpack>(shot);
		Assert.Equal(CShotInstances.Instance.transform, shot.transform.parent);
		Assert.Equal("Shot0", shot.Layer);
		Assert.Equal((LayerMask.NameToLayer("Shot0"), 1 << LayerMask.NameToLayer("Shot0")), (shot.transform.Find("Camera").gameObject.layer, shot.m_camera.cullingMask));
		Assert.IsType<Texture2D>(renderer.texture);

		EnginePlayer.RunFrames(3);
		RenderTexture tex = Assert.IsType<RenderTexture>(renderer.texture);
		Assert.Equal((128, 64), (tex.width, tex.height));
		Assert.Same(tex, shot.m_camera.targetTexture);
		CEntityShot called = null;
		renderer.GetShotInstanceAsync(_s => called = _s);
		Assert.Same(shot, called);
		Assert.Equal("Shot1", ShotRenderer("Pack2", "EntityShots/MiniUnpack").ShotInstance.Layer);

		// hidden: the shot goes and its layer is free again
		renderer.gameObject.SetActive(false);
		EnginePlayer.Step();
		Assert.True(shot == null);
		Assert.Null(renderer.ShotInstance);
		Assert.Contains("Shot0", (System.Collections.Generic.List<string>)Get(CShotInstances.Instance, "m_layerPool"));
		Assert.Empty(Errors);
	}

	// a shot id that no prefab has gives no shot
	[Fact]
	public void UnknownShotIdGivesNoShot()
	{
		TestGame.NewSaveFolder();
		Boot(30, SceneObjects.Boot);
		Assert.Null(ShotRenderer("Pack", "EntityShots/Missing").ShotInstance);
	}
}
