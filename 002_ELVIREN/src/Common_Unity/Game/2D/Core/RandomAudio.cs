/*
 * Plays one of a list of named sounds, picked by index or at random without immediately repeating.
 * Playback goes through the shared audio manager or through instances that PreloadAll3D creates
 * under a transform. The last played sound is kept so overlap can be refused and Stop can halt it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Obfuscation(Exclude = true)]
public class CRandomAudio : MonoBehaviour
{
    [TooltipAttribute("If set to false, a sound Play() request is ignored when the last played sfx is still playing.")]
    public bool AllowSoundsOverlapping = true;

    [SerializeField]
    private List<string> m_SoundPrefabNames = new List<string>();
    /// <summary>
    /// Filled only by PreloadAll3D, in the same order as m_SoundPrefabNames, so one index selects
    /// matching entries in both.
    /// </summary>
    private List<CCategorizedAudio> m_3DAudios;
    private CCategorizedAudio m_LastPlayedSfx;
    private int m_iLastPlayedIdx = -1;

    public List<string> SoundPrefabNames { get { return m_SoundPrefabNames; } set { m_SoundPrefabNames = value; } }
    public List<CCategorizedAudio> Audios3D { get { return m_3DAudios; } }

    public void PreloadAll()
    {
        if (CAudioManager.Instance == null)
            return;

        foreach (string sound in SoundPrefabNames)
        {
            CAudioManager.Instance.FetchAudio(sound);
        }
    }


    public void PreloadAll3D(Transform _parent)
    {
        if (CAudioManager.Instance == null)
            return;

        // Each call builds a new list; instances are parented to _parent and reset to its origin,
        // unit scale and no rotation.
        m_3DAudios = new List<CCategorizedAudio>();
        foreach (string sound in m_SoundPrefabNames)
        {
            GameObject newGO = CAudioManager.Instance.CreateGameObjectUnmanaged(sound);
            CCategorizedAudio audio = newGO.GetComponent<CCategorizedAudio>();
            m_3DAudios.Add(audio);
            newGO.transform.parent = _parent;
            newGO.transform.localPosition = Vector3.zero;
            newGO.transform.localScale = Vector3.one;
            newGO.transform.localEulerAngles = Vector3.zero;
        }
    }

    public CCategorizedAudio Play(int _Idx, PlayType _PlayType, float _Delay, bool _Ducking)
    {
        if (!AllowSoundsOverlapping && m_LastPlayedSfx != null && m_LastPlayedSfx.IsPlaying())
            return null;

        int Idx = _Idx;
        if (Idx < 0 || Idx >= m_SoundPrefabNames.Count)
        {
            // An out-of-range index picks at random and steps one forward on a repeat, wrapping.
            // Example: three sounds, last index 2, roll 2 gives (2 + 1) % 3 = 0.
            Idx = UnityEngine.Random.Range(0, m_SoundPrefabNames.Count);
            if (Idx == m_iLastPlayedIdx)
                Idx = (m_iLastPlayedIdx + 1) % m_SoundPrefabNames.Count;
        }

        m_iLastPlayedIdx = Idx;
        // A preloaded instance is used when one exists for the index, otherwise the manager plays
        // the sound by name.
        if (m_3DAudios != null && m_3DAudios.Count > Idx)
        {
            m_LastPlayedSfx = m_3DAudios[Idx];
            m_LastPlayedSfx.Play();
        }
        else
        {
            m_LastPlayedSfx = CAudioManager.Instance.Play(m_SoundPrefabNames[Idx], _PlayType, _Delay, _Ducking);
        }
        return m_LastPlayedSfx;
    }

    public bool IsPlaying()
    {
        if (m_LastPlayedSfx == null)
            return false;
        return m_LastPlayedSfx.IsPlaying();
    }

    public void Stop()
    {
        if (m_LastPlayedSfx != null)
            m_LastPlayedSfx.Stop();

        // Also asks the manager to stop every listed name, covering sounds started by earlier
        // calls.
        for (int i = 0; i < m_SoundPrefabNames.Count; ++i)
            CAudioManager.Instance.Stop(m_SoundPrefabNames[i]);
    }


}
