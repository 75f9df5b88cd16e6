using Game;
using UnityEngine;
using Xunit;
using static SceneKit;

// Job 31: a CShotRenderer (RawImage) asks the boot's CEntityShotLogic for its shot prefab, which the entity-shot scene's
// CShotInstances puts on a layer of its own; the shot's camera renders into the texture that the RawImage shows.
public class EntityShotTests
{
	[Fact]
	public void ShotRendersIntoTheRawImage()
	{
		Boot(30);
		CShotRenderer renderer = ShotRenderer(null, "Pack", "EntityShots/MiniUnpack");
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
		Assert.Equal("Shot1", ShotRenderer(null, "Pack2", "EntityShots/MiniUnpack").ShotInstance.Layer);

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
		Boot(30);
		Assert.Null(ShotRenderer(null, "Pack", "EntityShots/Missing").ShotInstance);
	}
}
