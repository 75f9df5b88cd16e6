/*
 * Wraps the AudioSource on its game object with a category, a priority slot, a fade and a start
 * delay. UpdateVolume sets the volume to original volume times the CAudioManager category volume
 * times the fade value, and the component registers with the manager for volume updates in Awake
 * and is removed in OnDestroy. UpdateAudio either counts down the delay and then asks the manager
 * to play this object by name, or advances the fade. It ends in CheckForDestroy, which fires the
 * completion action once playback ends and may have the manager destroy the object or prefab.
 */
using UnityEngine;
using System;
using System.Reflection;

[Obfuscation(Exclude = true)]
[AddComponentMenu("DRALAVIAAudio/CCategorizedAudio")]

[Obfuscation(Exclude = true)]
public class CCategorizedAudio : MonoBehaviour
{
    [SerializeField]
    private CAudioPriorityData m_PriorityData = new CAudioPriorityData();
    public CAudioPriorityData PriorityData
    {
        get
        {
            return m_PriorityData;
        }
    }

    public string PriorityGroup
    {
        get
        {
            return m_PriorityData.PriorityGroup;
        }
    }

    public int PriorityId
    {
        get
        {
            return m_PriorityData.PriorityId;
        }
    }

    private AudioSource m_AudioSource;

    private FadeType m_FadingType;
    private PlayType m_PlayType;
    private float m_FadeSpeedPerSecond;
    private float m_FadeTimeDuration;
    private float m_DelayTimeDuration;

    private bool m_Ducking;
    
	public bool DontStopOnFadeOut { get; set; }
    
    public AudioCategory m_AudioCategory = AudioCategory.None;

    private System.Action< object[] > m_Action = null;
    private object[] m_ActionParams = null;
    private bool m_bWasPlaying = false;
    private bool m_bIsPaused;

    public System.Action<object[]> Action
    {
        get
        {
            return m_Action;
        }
        set
        {
            m_Action = value;
        }
    }

    public object[] ActionParams
    {
        get
        {
            return m_ActionParams;
        }
        set
        {
            m_ActionParams = value;
        }
    }

    public AudioSource AudioSource
    {
        get
        {
            // try to get the AudioSource component attached to this gameobject,
            // if not already set
            if ( m_AudioSource == null )
                m_AudioSource = GetComponent<AudioSource>();
            
            return m_AudioSource;
        }

        set
        {
            m_AudioSource = value;
        }
    }

    /// <summary>
    /// Captured once, before UpdateVolume first overwrites AudioSource.volume, so later
    /// recalculations scale the inspector-set volume and not an already scaled one.
    /// </summary>
    public float OrigVolume
    {
        get
        {
            // set orig volume to real volume if not yet set
            if( m_OrigVolume < 0 )
                m_OrigVolume = AudioSource.volume;
            
            return m_OrigVolume;
        }
    }
    
    public FadeType FadingType
    {
        get
        {
            return m_FadingType;
        }
        set
        {
            m_FadingType = value;
        }
    }
    
    public PlayType PlayType
    {
        get
        {
            return m_PlayType;
        }
        set
        {
			// KeepCurrent is ignored, so the previously stored play type stays in effect.
			if( value != PlayType.KeepCurrent )
				m_PlayType = value;
        }
    }
    
    public float FadeSpeedPerSecond
    {
        get
        {
            return m_FadeSpeedPerSecond;
        }
        set
        {
            m_FadeSpeedPerSecond = value;
        }
    }
    
    public float FadeValue
    {
        get
        {
            return m_FadeValue;
        }
        set
        {
            m_FadeValue = value;
        }
    }

	public float DelayTimeDuration
	{
		get
		{
			return m_DelayTimeDuration;
		}
		set
		{
			m_DelayTimeDuration = value;
		}
	}

	public bool NotYetPlayed
	{
		get
		{
			return m_NotYetPlayed;
		}
		set
		{
			m_NotYetPlayed = value;
		}
	}

	public bool Ducking
	{
		get
		{
			return m_Ducking;
		}
		set
		{
			m_Ducking = value;
		}
	}
       
    private float m_OrigVolume = -1;
	private float m_FadeValue = 1.0f;
    private bool m_NotYetPlayed = true;

	public bool m_KeepGameObject = true;
	public bool m_KeepPrefab = true;
    
    public void Awake()
    {
		// Applies category volume and mute right away, before the manager's update list includes
		// this component.
		UpdateVolume();
		UpdateMute();

		if( CAudioManager.Instance != null )
    	    CAudioManager.Instance.RegisterVolumeUpdate( this );
    }
    
    private void OnDestroy()
    {
		if( CAudioManager.Instance != null )
        	CAudioManager.Instance.RemoveVolumeUpdate( this );
    }

    public void Init()
    {
        AudioSource.playOnAwake = false;
    }

    public void UpdateVolume()
    {
        // ensure valid range
        if( m_FadeValue > 1.0f )
        {
            m_FadeValue = 1.0f;
        }
        else if( m_FadeValue < 0.0f )
        {
            m_FadeValue = 0.0f;
        }
        
        // Example: original 0.8, category 0.5, fade 0.5 gives 0.2; the clamp above keeps the fade
        // within 0 to 1.
        AudioSource.volume = OrigVolume * CAudioManager.Instance.GetCategoryVolume( m_AudioCategory ) * m_FadeValue;
    }
    
    public void UpdateMute()
    {
        AudioSource.mute = CAudioManager.Instance.GetCategoryMute( m_AudioCategory );
    }
    
    public bool IsFading()
    {
        return m_FadingType != FadeType.NONE;
    }

	public bool IsDelayed()
	{
		return m_DelayTimeDuration > 0f;
	}
    
    public void UpdateAudio( float deltaTime )
    {
		// A pending delay takes precedence over fading; both count with
		// CUtils.DeltaTimeUnaffected, not with the deltaTime argument.
		if( IsDelayed() )
		{
			// ignore pause
			m_DelayTimeDuration -= CUtils.DeltaTimeUnaffected;
			
			if( m_DelayTimeDuration < 0 )
			{
				m_DelayTimeDuration = 0;
				// The start goes back to the manager by game object name, with the stored play
				// type and ducking flag, once the countdown has gone below zero.
				CAudioManager.Instance.Play( gameObject.name, m_PlayType, Ducking );
			}
		}
		else if( IsFading() )
        {
            // ignore pause
            m_FadeValue += m_FadeSpeedPerSecond * CUtils.DeltaTimeUnaffected;
            m_FadeTimeDuration += CUtils.DeltaTimeUnaffected;
            // UpdateVolume clamps the fade value to 0..1 before the end checks below, so a fade in
            // at speed 0.5 goes from 0 to 1 in two seconds and ends exactly at 1.
            UpdateVolume();
            
            if( m_FadingType == FadeType.IN )
            {
                if( m_FadeValue >= 1.0f )
                {
                    m_FadeValue = 1.0f;
                    m_FadingType = FadeType.NONE;
                }
            }
            else if( m_FadingType == FadeType.OUT )
            {
                if( m_FadeValue <= 0.0f )
                {
                    m_FadeValue = 0.0f;
                    m_FadingType = FadeType.NONE;
                    // With DontStopOnFadeOut set, the source keeps playing at zero volume.
                    if( !DontStopOnFadeOut )
                    {
                        AudioSource.Stop();
                    }
                }
            }
        }
        
        CheckForDestroy();
    }
    
    public void PlaySilenced()
    {
        // The huge negative speed lets the next UpdateAudio finish the fade out at zero in one
        // step, stopping the source unless DontStopOnFadeOut is set.
        m_FadingType = FadeType.OUT;
        m_FadeValue = 0.0f;
        FadeSpeedPerSecond = -1000000;
        Play();
    }

    /// <summary>
    /// Sounds without a group always pass. Otherwise a missing registered audio or a looping new
    /// sound passes, a lower PriorityId than the registered one is refused, and an equal or higher
    /// one passes and stops the registered sound if it is playing and not looping. Example:
    /// registered 3, new 2 is refused; new 5 stops the old one.
    /// </summary>
    private bool HandlePriorityAllowed()
    {
        if( string.IsNullOrEmpty( PriorityGroup ) )
            return true;
        
        CCategorizedAudio l_PlayingAudio = CAudioManager.Instance.GetPlayingAudioForPrio( PriorityGroup );
        if( l_PlayingAudio == null || PlayType == PlayType.Loop )
            return true;
        
        if( PriorityId < l_PlayingAudio.PriorityId )
            return false;
        
        if( l_PlayingAudio.IsPlaying() && l_PlayingAudio.PlayType != PlayType.Loop )
        {
            Debug.Log( "STOP Playing: " + l_PlayingAudio.gameObject.name + "( Prio: " + l_PlayingAudio.PriorityId + ") for Playing: " 
                       + this.gameObject.name + "( Prio: " + this.PriorityId + ")" );
            l_PlayingAudio.Stop();
        }
        return true;
    }
	
    public void Play()
    {
        if( HandlePriorityAllowed() == false )
            return;
        
        // Registers this as the group's current audio before playing, so later calls compare
        // against it.
        CAudioManager.Instance.SetPlayingAudioForPrio( this );

        AudioSource l_AudioSource = AudioSource;
        if ( l_AudioSource != null )
        {
			if ( m_PlayType == PlayType.Loop )
			{
				l_AudioSource.loop = true;
			}
            else
			{
				l_AudioSource.loop = false;
			}
				
			UpdateVolume();
			UpdateMute();

			// A looping source that is already playing is not restarted; otherwise it starts by
			// PlayOneShot for OneShot and by Play for the rest.
			if( l_AudioSource.loop == false || AudioSource.isPlaying == false )
	            if( PlayType == PlayType.OneShot )
	            {
	                l_AudioSource.PlayOneShot( l_AudioSource.clip );
	            }
	            else
	            {
	                l_AudioSource.Play();
	            }

			m_NotYetPlayed = false;
        }
    }
    
    public void Stop()
    {
        // Marking it played and unpausing first lets CheckForDestroy below treat the stopped
        // source as finished.
        m_NotYetPlayed = false;
        Unpause();
		
        AudioSource l_AudioSource = AudioSource;
        if ( l_AudioSource != null )
            l_AudioSource.Stop();
        
        CheckForDestroy();
    }
    
    /// <summary>
    /// Returns true when paused, newly or already, and false when nothing was playing; after
    /// AudioSource.Pause isPlaying is false, so the first check catches a repeated call.
    /// </summary>
    public bool Pause()
    {
        if( m_bIsPaused && !IsPlaying() )
            return true;
        
        if( !IsPlaying() )
        {
            m_bIsPaused = false;
            return false;
        }
        
        m_bIsPaused = true;
        AudioSource.Pause();
        return true;
    }
    
    /// <summary>
    /// Returns whether it had been paused.
    /// </summary>
    public bool Unpause()
    {
        if( !m_bIsPaused )
            return false;
        
        m_bIsPaused = false;
        if( AudioSource != null )
            AudioSource.UnPause();
        return true;
    }
    
    /// <summary>
    /// Cleanup needs all of: played at least once, not playing, fading, delayed or paused, and a
    /// live manager; with both keep flags left true nothing is destroyed.
    /// </summary>
    private void CheckForDestroy()
    {
        CheckForAction();
        
        CAudioManager l_AudioManager = CAudioManager.Instance;
        if( m_NotYetPlayed == false && IsPlaying() == false && IsFading() == false && IsDelayed() == false && l_AudioManager != null && !IsPaused() )
        {
            string name = gameObject.name;

			if( !m_KeepGameObject )
            	l_AudioManager.DestroyGameObject( name );
			
            if( !m_KeepPrefab )
				l_AudioManager.DestroyPrefab( name );
        }
    }
    
    public bool IsPaused()
    {
        return m_bIsPaused;
    }
    
    public bool IsPlaying()
    {
        return AudioSource != null && AudioSource.isPlaying;
    }

    /// <summary>
    /// The action runs once, when playing-or-paused turns false between two calls, and is then
    /// cleared; m_bWasPlaying carries the state to the next call.
    /// </summary>
    private void CheckForAction()
    {
        bool bIsPlaying = IsPlaying() || IsPaused();
        if ((m_Action != null) && (m_bWasPlaying == true) && (bIsPlaying == false))
        { 
            m_Action(m_ActionParams);
            m_Action = null;
            m_ActionParams = null;
        }

        m_bWasPlaying = bIsPlaying;
    }
}
