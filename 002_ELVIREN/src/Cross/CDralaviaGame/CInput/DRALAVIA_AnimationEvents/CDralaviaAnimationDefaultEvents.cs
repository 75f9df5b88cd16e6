/*
 * Holds one-argument sound handlers that forward named sounds to CAudioManager.Instance and do
 * nothing when no instance exists. They are private, so they are reached by name through Unity
 * messaging. The crossfade handlers share one piece of state: the name of the sound they last
 * started. Each new crossfade sound fades that previous one out while fading itself in. The plain
 * fade handlers leave this state alone. Every fade uses the duration set through
 * AudioManager_SetFadeDuration.
 */
using UnityEngine;
using System.Reflection;

//=================================================================================================
[Obfuscation(Exclude = true)]
[AddComponentMenu("DRALAVIA AnimationEvents/DefaultEvents (Sound)")]
[Obfuscation(Exclude = true)]
public class CDralaviaAnimationDefaultEvents : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------
    private string m_AudioCurrentCrossFade = string.Empty;
    /// <summary>
    /// This duration is passed to every Fade and PlayAndFadeIn call in this component, and starts
    /// at 1.0.
    /// </summary>
    private float m_AudioFadeDuration = 1.0f;

    //---------------------------------------------------------------------------------------------
    void AudioManager_PlaySound(string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Play(_SoundName);
    }

    void AudioManager_PlaySoundLooped(string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Play(_SoundName, PlayType.Loop);
    }

    void AudioManager_StopSound(string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Stop(_SoundName);
    }

    void AudioManager_PlayAndPrepareSoundForCrossFade(string _SoundName)
    {
        if (CAudioManager.Instance == null) return;
        // Asking again for the current crossfade sound is ignored, so the sound is neither
        // restarted nor faded out against itself.
        if (m_AudioCurrentCrossFade == _SoundName) return;

        // An empty name means no crossfade sound has started yet. For example, a first call with
        // "A" only fades A in, and a later call with "B" fades A out and B in.
        if (m_AudioCurrentCrossFade != string.Empty)
        {
            CAudioManager.Instance.Fade(m_AudioCurrentCrossFade, m_AudioFadeDuration, FadeType.OUT);
        }

        CAudioManager.Instance.PlayAndFadeIn(_SoundName, PlayType.Once, m_AudioFadeDuration);

        m_AudioCurrentCrossFade = _SoundName;
    }

    void AudioManager_PlayLoopedAndPrepareSoundForCrossFade(string _SoundName)
    {
        if (CAudioManager.Instance == null) return;
        if (m_AudioCurrentCrossFade == _SoundName) return;

        if (m_AudioCurrentCrossFade != string.Empty)
        {
            CAudioManager.Instance.Fade(m_AudioCurrentCrossFade, m_AudioFadeDuration, FadeType.OUT);
        }

        CAudioManager.Instance.PlayAndFadeIn(_SoundName, PlayType.Loop, m_AudioFadeDuration);

        m_AudioCurrentCrossFade = _SoundName;
    }

    void AudioManager_RePlayLoopedAndPrepareSoundForCrossFade(string _SoundName)
    {
        if (CAudioManager.Instance == null) return;
        if (m_AudioCurrentCrossFade == _SoundName) return;

        if (m_AudioCurrentCrossFade != string.Empty)
        {
            CAudioManager.Instance.Fade(m_AudioCurrentCrossFade, m_AudioFadeDuration, FadeType.OUT);
        }

        // Stopping the sound before PlayAndFadeIn is the only step that sets this apart from the
        // looped crossfade handler above.
        CAudioManager.Instance.Stop(_SoundName);

        CAudioManager.Instance.PlayAndFadeIn(_SoundName, PlayType.Loop, m_AudioFadeDuration);

        m_AudioCurrentCrossFade = _SoundName;
    }

    /// <summary>
    /// This does not touch m_AudioCurrentCrossFade, so a later crossfade call will not fade this
    /// sound out.
    /// </summary>
    void AudioManager_PlayAndFadeIn(string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.PlayAndFadeIn(_SoundName, PlayType.Once, m_AudioFadeDuration);
    }

    void AudioManager_PlayLoopedAndFadeIn(string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.PlayAndFadeIn(_SoundName, PlayType.Loop, m_AudioFadeDuration);
    }

    void AudioManager_FadeOut(string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Fade(_SoundName, m_AudioFadeDuration, FadeType.OUT);
    }

    void AudioManager_SetFadeDuration(float _FadeDuration)
    {
        // Only fades started after this call use the new value, because each Fade or PlayAndFadeIn
        // call receives the duration when it starts.
        m_AudioFadeDuration = _FadeDuration;
    }

    //---------------------------------------------------------------------------------------------
}
