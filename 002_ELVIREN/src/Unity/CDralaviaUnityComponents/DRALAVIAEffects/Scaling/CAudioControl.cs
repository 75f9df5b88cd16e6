/*
 * Public virtual methods let other code start and stop named sounds through
 * CAudioManager.Instance. Each request is skipped when no manager instance exists.
 */
using UnityEngine;
using System.Reflection;

//=================================================================================================
/// <summary>
/// This Script enables to start a sound at a certain time
/// </summary>
[Obfuscation(Exclude = true)]
[AddComponentMenu("DRALAVIAEffects/AudioControl")]
[Obfuscation(Exclude = true)]
public class CAudioControl : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------
    public virtual void PlayAudioLoop(string _audioname)
    {
        PlayAudio(_audioname, PlayType.Loop);
    }

    public virtual void PlayAudioOnce(string _audioname)
    {
        PlayAudio(_audioname, PlayType.Once);
    }

    /// <summary>
    /// PlayAudioLoop and PlayAudioOnce call this method virtually, so an override here also changes
    /// both of them.
    /// </summary>
    public virtual void PlayAudio(string _audioname, PlayType _playType)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Play(_audioname, _playType);
    }

    public virtual void StopAudio(string _audioname, PlayType _playType)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Stop(_audioname);
    }
    //---------------------------------------------------------------------------------------------
}
