/*
 * Drives the audio manager through the static sound manager helpers, stepping the engine frame by
 * frame. The tests check fades, clip ends, category volumes and mute, saved volumes, priority
 * groups, ducking, atmos, delayed starts and 3d sounds. The shared Boot helper gives each test a
 * fresh save folder and clears the static music and atmo state left by an earlier test. Clip
 * supplies clips of a known length, so the end of a sound can be timed in frames.
 */
using Game;
using Game.Sound;
using UnityEngine;
using Xunit;

// CAudioManager (boot) plays the sound prefabs named by Game.Sound.CSoundManager
public class SoundTests
{
	static void Boot()
	{
		TestGame.NewSaveFolder();
		TestGame.Boot(30);
		// the current music and atmos are static: forget the last run's
		CSoundManager.StopMusic();
		CSoundManager.StopAllAtmos();
	}

	/// <summary>
	/// The clip is mono at 1000 samples per second with seconds × 1000 samples, so Clip(0.5f) holds
	/// 500 samples and lasts half a second.
	/// </summary>
	static AudioClip Clip(float _seconds) { return AudioClip.Create("clip", (int)(_seconds * 1000), 1, 1000, false); }

	[Fact]
	public void MusicFadesInAndOutAndSfxPlays()
	{
		Boot();
		CSoundManager.PlayMenuMusic();
		CCategorizedAudio music = GameObject.Find("msc_me_main").GetComponent<CCategorizedAudio>();
		Assert.Equal((AudioCategory.Music, true, "msc_me_main"), (music.m_AudioCategory, music.AudioSource.loop, music.AudioSource.clip.name));
		EnginePlayer.RunFrames(10);
		// After 10 frames the fade-in is under way but short of the music's full volume of 0.8;
		// after 40 more frames it has reached 0.8.
		Assert.InRange(music.AudioSource.volume, 0.01f, 0.79f);
		EnginePlayer.RunFrames(40);
		Assert.Equal(0.8f, music.AudioSource.volume, 3);
		Assert.True(CSoundManager.IsSfxPlaying("msc_me_main"));

		CSoundManager.StopMusic();
		// Twenty frames give the fade-out time to finish and stop the source.
		EnginePlayer.RunFrames(20);
		Assert.False(CSoundManager.IsSfxPlaying("msc_me_main"));

		CCategorizedAudio button = CAudioManager.Instance.FetchAudio("sfx_me_button");
		button.AudioSource.clip = Clip(0.5f);
		bool ended = false;
		// The callback sets ended; it must stay false while the half-second clip plays and turn
		// true once playback has stopped.
		CAudioManager.Instance.PlayWithAction("sfx_me_button", _params => ended = true, null);
		Assert.Equal((AudioCategory.SoundEffects, false), (button.m_AudioCategory, button.AudioSource.loop));
		EnginePlayer.RunFrames(20);
		Assert.True(CSoundManager.IsSfxPlaying("sfx_me_button"));
		Assert.False(ended);
		EnginePlayer.RunFrames(20);
		Assert.False(CSoundManager.IsSfxPlaying("sfx_me_button"));
		Assert.True(ended);

		// An unknown sound name gives null instead of an audio object.
		Assert.Null(CSoundManager.PlaySfx("sfx_none"));
	}

	[Fact]
	public void CategoryVolumeAndMuteReachThePlayingSounds()
	{
		Boot();
		CCategorizedAudio music = CSoundManager.PlaySfx("msc_me_main", true);
		CCategorizedAudio button = CSoundManager.PlaySfx("sfx_me_button", true);

		CAudioManager.Instance.SetCategoryVolume(AudioCategory.Music, 0.5f);
		// A music category volume of 0.5 on a source whose own volume is 0.8 gives 0.4, while the
		// sound effect stays at 1.
		Assert.Equal((0.4f, 1f), (music.AudioSource.volume, button.AudioSource.volume));
		// The test expects a category volume of 0.005 to silence the source fully and a volume of
		// 3 to read back as 1.
		CAudioManager.Instance.SetCategoryVolume(AudioCategory.Music, 0.005f);
		Assert.Equal(0f, music.AudioSource.volume);
		CAudioManager.Instance.SetCategoryVolume(AudioCategory.Music, 3f);
		Assert.Equal(1f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));

		// Muting the music category leaves sound effects unmuted; muting all and then unmuting all
		// also clears the music mute.
		CAudioManager.Instance.ToggleCategoryMute(AudioCategory.Music);
		Assert.Equal((true, false), (music.AudioSource.mute, button.AudioSource.mute));
		CAudioManager.Instance.SetMuteAllCategories(true);
		Assert.True(button.AudioSource.mute);
		CAudioManager.Instance.SetMuteAllCategories(false);
		Assert.False(music.AudioSource.mute);
	}

	[Fact]
	public void VolumesAreSavedWithTheSlot()
	{
		TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
		// the options' sliders write the base settings and apply them; closing the menu saves them
		CSaveDataManager.Instance.BaseSoundSettings.Music = 0.3f;
		CSaveDataManager.Instance.BaseSoundSettings.Speech = 0.02f;
		CSaveDataManager.Instance.BaseSoundSettings.ApplyToCore();
		CSaveDataManager.Instance.NotifySoundMenuClosed();

		TestGame.Boot(30);
		// A fresh boot starts at volume 1, and the slot's saved settings apply only once slot 0 is
		// selected; speech saved as 0.02 reads back as 0.
		Assert.Equal(1f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));
		CSaveDataManager.Instance.SetCurrentSlotId(0);
		Assert.Equal(0.3f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));
		Assert.Equal(0f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Speech));
		Assert.Equal(1f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.SoundEffects));
	}

	[Fact]
	public void SoundOfTheSamePriorityGroupStopsThePlayingOne()
	{
		Boot();
		CCategorizedAudio first = CAudioManager.Instance.FetchAudio("msc_me_main");
		CCategorizedAudio second = CAudioManager.Instance.FetchAudio("sfx_me_button");
		foreach (CCategorizedAudio audio in new[] { first, second })
		{
			audio.AudioSource.clip = Clip(2f);
			// Both sounds share the priority group "ui", so starting the second one stops the
			// first.
			audio.PriorityData.PriorityGroup = "ui";
		}

		CAudioManager.Instance.Play("msc_me_main");
		Assert.True(first.IsPlaying());
		CAudioManager.Instance.Play("sfx_me_button");
		Assert.Equal((false, true), (first.IsPlaying(), second.IsPlaying()));
		Assert.Same(second, CAudioManager.Instance.GetPlayingAudioForPrio("ui"));
	}

	[Fact]
	public void DuckingSoundLowersSpeechWhileItPlays()
	{
		Boot();
		// With the last argument true, the speech category has dropped to 0.4 after 20 frames
		// while music itself stays at 1.
		CAudioManager.Instance.Play("msc_me_main", PlayType.Loop, true);
		EnginePlayer.RunFrames(20);
		Assert.Equal(0.4f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Speech), 3);
		Assert.Equal(1f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));

		CAudioManager.Instance.Stop("msc_me_main");
		// After the stop, speech climbs back: part way after 10 frames, and at 1 after 30 more.
		EnginePlayer.RunFrames(10);
		Assert.InRange(CAudioManager.Instance.GetCategoryVolume(AudioCategory.Speech), 0.41f, 0.99f);
		EnginePlayer.RunFrames(30);
		Assert.Equal(1f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Speech));
	}

	[Fact]
	public void AtmosDelayed3dSoundsAndDistanceCurves()
	{
		Boot();
		// an atmo plays looped, once however often it is asked for, until it is stopped
		CSoundManager.PlayAtmo("sfx_me_button", true);
		CSoundManager.PlayAtmo("sfx_me_button", true);
		Assert.True(CSoundManager.IsSfxPlaying("sfx_me_button"));
		CSoundManager.StopAllAtmos();
		Assert.False(CSoundManager.IsSfxPlaying("sfx_me_button"));

		// The last argument delays the start: the sound is still silent 20 frames later and is
		// playing after 20 more.
		CAudioManager.Instance.Play("msc_me_main", PlayType.Loop, 0.5f);
		EnginePlayer.RunFrames(20);
		Assert.False(CSoundManager.IsSfxPlaying("msc_me_main"));
		EnginePlayer.RunFrames(20);
		Assert.True(CSoundManager.IsSfxPlaying("msc_me_main"));

		// a 3d sound is an object of its own under its parent, apart from the managed one
		Transform parent = new GameObject("Creature").transform;
		CCategorizedAudio sfx3d = CSoundManager.Init3dSfx("sfx_me_button", parent);
		Assert.Same(parent, sfx3d.transform.parent);
		Assert.NotSame(CAudioManager.Instance.FetchAudio("sfx_me_button"), sfx3d);
		AnimationCurve medium = CDralaviaMasterManager.Instance.Get<CSoundManager>().Get3dSoundDistanceCurve(CSoundManager.EEffectDistance.DISTANCEMEDIUM);
		// The medium distance curve runs from 1 at distance 0 to 0.5 at 12.5 and 0 at 40.
		Assert.Equal((1f, 0.5f, 0f), (medium.Evaluate(0f), medium.Evaluate(12.5f), medium.Evaluate(40f)));
	}
}
