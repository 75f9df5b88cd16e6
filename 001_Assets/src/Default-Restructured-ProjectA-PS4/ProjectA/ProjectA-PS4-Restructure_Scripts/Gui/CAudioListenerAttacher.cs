/*
 * Keeps the one listener held as CAudioManager.Instance.GlobalAudioListener and moves it under
 * whichever GameObject should hear the scene. GetAudioListener returns that listener, creating it
 * on a new GameObject when none is held. AttachAudioListenerToObject reparents it to a target with
 * zero local offset and rotation. With AutoAttachOnStart set, the first LateUpdate attaches it
 * here. ResetDefaultAudioListener returns it to the object named AudioListenerContainer, and
 * DetachAudioListener unparents it at this object's position.
 */
using System;
using UnityEngine;

namespace Game
{
public class CAudioListenerAttacher : MonoBehaviour
{
    [SerializeField]
    private bool AutoAttachOnStart = false;
    /// <summary>
    /// Set after the first LateUpdate attach, so the listener is not pulled back to this object
    /// every frame.
    /// </summary>
    private bool SingleLateUpdateAttached = false;

    private static AudioListener GetAudioListener()
    {
        if(CAudioManager.Instance == null)
        {
            return null;
        }

        AudioListener audioListener = CAudioManager.Instance.GlobalAudioListener;
        if(audioListener == null)
        {
            audioListener = new GameObject("AudioListener").AddComponent<AudioListener>();
            CAudioManager.Instance.GlobalAudioListener = audioListener;
        }

        return audioListener;
    }

    private static GameObject GetAudioListenerContainer()
    {
        return GameObject.Find("AudioListenerContainer");
    }

    public static void AttachAudioListenerToObject(GameObject _object)
    {
        if(_object == null)
        {
            return;
        }

        AudioListener AL = GetAudioListener();
        if(AL == null)
        {
            return;
        }

        AL.transform.SetParent(_object.transform);
        AL.transform.localPosition = Vector3.zero;
        AL.transform.localRotation = Quaternion.identity;
    }

    public static void ResetDefaultAudioListener()
    {
        // If no active object has that name, Find yields null and the attach is skipped.
        AttachAudioListenerToObject(GetAudioListenerContainer());
    }

    private void LateUpdate()
    {
        if(AutoAttachOnStart && !SingleLateUpdateAttached)
        {
            AttachAudioListener();
            SingleLateUpdateAttached = true;
        }
    }

    public void AttachAudioListener()
    {
        AttachAudioListenerToObject(this.gameObject);
    }

    public void DetachAudioListener()
    {
        AudioListener AL = this.GetComponentInChildren<AudioListener>();
        if(AL == null)
        {
            return;
        }

        Vector3 originalPosition = this.transform.position;
        AL.transform.parent = null;
        AL.transform.position = originalPosition;
    }
}
}
