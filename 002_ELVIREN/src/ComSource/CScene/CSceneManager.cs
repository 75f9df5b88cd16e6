/*
 * Tracks a measured and a user-chosen performance index and scales the particle emission of the
 * current scene's effects to the chosen one. A timed frame count becomes CalcPerformanceIndex, and
 * its setter caps CustomPerformanceIndex. Whenever the custom index changes, the multipliers
 * applied for the old index are undone and those for the new one are applied, for the low, normal
 * and high priority groups of SceneControl. Assigning a new SceneControl does the same undo and
 * apply around the swap. Separately, AdjustTextureQuality picks a Unity quality level from the
 * screen resolution.
 */
using UnityEngine;

public class CSceneManager : CDralaviaManagerBase
{
    private static CSceneManager instance;

    // stores the performance idx, calculated by scene performance evaluation (device test)
    private float m_CalcPerformanceIndex = CGameGlobals.PerformanceIndexRef;

    // stores the performance idx
    private float m_CustomPerformanceIndex = CGameGlobals.PerformanceIndexRef;
    
    // stores scene control
    private CSceneControl m_sceneControl;

    #region Test Stuff
    /// <summary>
    /// Frames per second from the last finished device test; kept after the test ends.
    /// </summary>
    private float m_FpsLastTestValue = 0;

    private bool m_bFpsCheckActive = false;

    /// <summary>
    /// Seconds and frames counted since StartFpsCheck; both are reset when a test starts.
    /// </summary>
    private float m_FpsTimer = 0.0f;

    private int m_FpsCount = 0;

    #endregion

    #region properties
    public static CSceneManager Instance 
    {
        get { return instance; }
    }

    /// <summary>
    /// The setter clamps to [0, PerformanceIndexRef] and then lowers CustomPerformanceIndex when it
    /// would exceed the new value. That lowering goes through the custom setter, so the scene
    /// effects are re-scaled.
    /// </summary>
    internal float CalcPerformanceIndex
    {
        get
        {
            return this.m_CalcPerformanceIndex;
        }

        set
        {

            // Compares the raw value before clamping; an unchanged value does nothing and leaves
            // the custom index alone.
            if (value != this.m_CalcPerformanceIndex)
            {
                if (value > CGameGlobals.PerformanceIndexRef)
                {
                    value = CGameGlobals.PerformanceIndexRef;
                }
                if (value < 0)
                {
                    value = 0;
                }
 
                this.m_CalcPerformanceIndex = value;

                // the custom performance indes should never exceed calculated one
                if (this.CustomPerformanceIndex > this.m_CalcPerformanceIndex)
                {                    
                    this.CustomPerformanceIndex = this.m_CalcPerformanceIndex;
                }
            }
        }
    }
    
    /// <summary>
    /// Kept within [0, PerformanceIndexRef] and never above CalcPerformanceIndex. Effect quality is
    /// re-applied before the field is stored, because EvaluatePerformaceIndex needs the old value
    /// to undo its multipliers.
    /// </summary>
    public float CustomPerformanceIndex
    {
        get
        {
            return this.m_CustomPerformanceIndex;
        }

        set
        {
            if (value != this.m_CustomPerformanceIndex)
            {
                if (value > CGameGlobals.PerformanceIndexRef)
                {
                    value = CGameGlobals.PerformanceIndexRef;
                }


                if (value < 0)
                {
                    value = 0;
                }

                if (value > CalcPerformanceIndex)
                {
                    value = CalcPerformanceIndex;
                }

                // When clamping leaves the value equal to the stored one, EvaluatePerformaceIndex
                // sees no difference and leaves the effects unchanged.
                EvaluatePerformaceIndex(value, this.m_CustomPerformanceIndex);

                this.m_CustomPerformanceIndex = value;
            }
        }
    }

    /// <summary>
    /// Both steps read the SceneControl property, so the order is required: reset undoes the
    /// multipliers on the old scene's effects, and set applies them to the new scene's effects.
    /// </summary>
    public CSceneControl SceneControl
    {
        get
        {
            return m_sceneControl;
        }

        set
        {
            if (m_sceneControl != value)
            {
                ResetSceneEffectQuality(CustomPerformanceIndex);
                m_sceneControl = value;                
                SetSceneEffectQuality(CustomPerformanceIndex);
            }
        }
    }
    #endregion

    #region callbacks

    protected override void OnRemoveManager()
    {
        base.OnRemoveManager();

        instance = null;
    }

    //----------------------------------------------------------------------
    protected override void OnAddManager()
    {
        instance = this;
    }
    //----------------------------------------------------------------------
    protected override void OnUpdateManager(float aTimeElapsed)
    {
        // FpsUpdate runs once per manager update only while a device test is active.
        if (m_bFpsCheckActive)
        {
            FpsUpdate();
        }
    }
    
    #endregion

    #region methods

    public void StartDeviceQualityTest()
    {
        StartFpsCheck();
    }


    /// <summary>
    /// Skips the work when the index has not really changed, so the multipliers are not applied
    /// twice.
    /// </summary>
    private void EvaluatePerformaceIndex(float _newPerformanceIdx, float _oldPerforamceIdx)
    {
        if (_newPerformanceIdx != _oldPerforamceIdx)
        {
            ChangeSceneEffectQuality(_oldPerforamceIdx, _newPerformanceIdx);
        }
    }

    /// <summary>
    /// Adjust the texture quality according to the device screen size.
    /// </summary>
    public void AdjustTextureQuality()
    {
        // When neither resolution check matches, the Unity quality level is left unchanged and
        // only this label is logged.
        string qualitySetting = "Full Res";

        // The low check runs first, so a screen that meets both thresholds gets the fast level.
        if (CheckLowScreenResolution())
        {
            SetUnityQualityLevel(CGameGlobals.QualityLevelMobileFast);
            qualitySetting = "Quarter Res";
        }
        else if (CheckMiddleScreenResolution())
        {
            SetUnityQualityLevel(CGameGlobals.QualityLevelMobileSimple);
            qualitySetting = "Half Res";
        }

        CDralaviaDebug.Log("Quality Setting: " + qualitySetting);
    }
    
    /// <summary>
    /// Returns true when either screen side is at or below its threshold. In landscape (height not
    /// above width), height is compared with _ResY and width with _ResX; in portrait the sides are
    /// swapped. Example: 1280x720 against X 1280 and Y 800 gives 720 &lt;= 800, so true.
    /// </summary>
    private bool CheckScreenResolution(float _ResX, float _ResY)
    {
        float maxHeight = Screen.currentResolution.height;
        float maxWidth = Screen.currentResolution.width;
        bool mobileSwitchFlag = true;

        if (maxHeight > maxWidth)
        {
            mobileSwitchFlag = false;
        }

        if ((mobileSwitchFlag && (maxHeight <= _ResY || maxWidth <= _ResX))
            || (!mobileSwitchFlag && (maxWidth <= _ResY || maxHeight <= _ResX)))
        {
            return true;
        }

        return false;
    }

    private bool CheckMiddleScreenResolution()
    {
        if (CheckScreenResolution(CGameGlobals.ResolutionMiddleScreenX, CGameGlobals.ResolutionMiddleScreenY))
        {
            return true;
        }
        return false;
    }

    private bool CheckLowScreenResolution()
    {
        if (CheckScreenResolution(CGameGlobals.ResolutionLowScreenX, CGameGlobals.ResolutionLowScreenY))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks up the level by name among QualitySettings.names. An unknown name changes nothing;
    /// with duplicate names the last match wins.
    /// </summary>
    internal void SetUnityQualityLevel(string _level)
    {
        for(int i = 0; i < QualitySettings.names.Length; ++i)
        {
            if(QualitySettings.names[i] == _level)
            {
                QualitySettings.SetQualityLevel(i);
            }
        }
    }

    // Fps test for performance evaluation    

    private void FpsUpdate()
    {
        if (m_bFpsCheckActive)
		{
			m_FpsTimer += Time.deltaTime;
			++m_FpsCount;

			// Example: 120 frames counted in 2.0 s gives 60 fps. The test ends on the first frame
			// where the timer reaches FpsTimerDefaultValue.
			if (m_FpsTimer >= CGameGlobals.FpsTimerDefaultValue)
			{
				m_bFpsCheckActive = false;

				m_FpsLastTestValue = (float)m_FpsCount / m_FpsTimer;
                EvaluateFps(m_FpsLastTestValue);
			}

		}
    }    

    /// <summary>
    /// Starts the fps check.
    /// </summary>
    private void StartFpsCheck()
    {
        m_bFpsCheckActive = true;
        m_FpsTimer = 0.0f;
        m_FpsCount = 0;
    }

    private void EvaluateFps(float _calcFps)
    {
        // The ratio is stored through the setter, which clamps it to [0, PerformanceIndexRef] and
        // may lower the custom index.
        CalcPerformanceIndex = _calcFps / CGameGlobals.FpsRefValue;
    }

    /// <summary>
    /// Gets the attenuation for effects based on the performance index.
    /// </summary>
    /// <returns>The attenuation.</returns>
    /// <param name="_performanceIndex">Performance index.</param>
    /// <param name="_prioLevel">Priority level.</param>
    private float GetSceneEffectQualityValue(float _performanceIndex, ScenePrioLevel _prioLevel)
    {
        // Returns the emission multiplier for one priority group. At or below PerformanceIndexMin
        // it is the group's minimum, above PerformanceIndexRef it is EffectQualityMaxValue, and in
        // between it is min + index * (max - min). With min 0.25, max 1 and index 0.5, that gives
        // 0.25 + 0.5 * 0.75 = 0.625.
        float newSceneAttenuation = 1.0f;

        switch (_prioLevel)
        {
            case ScenePrioLevel.Low:
                {
                    if (_performanceIndex <= CGameGlobals.PerformanceIndexMin)
                    {
                        newSceneAttenuation = CGameGlobals.EffectQualityMinValueLowPrioEffects;
                    }
                    else if (_performanceIndex > CGameGlobals.PerformanceIndexRef)
                    {
                        newSceneAttenuation = CGameGlobals.EffectQualityMaxValue;
                    }
                    else
                    {
                        newSceneAttenuation = (_performanceIndex * (CGameGlobals.EffectQualityMaxValue - CGameGlobals.EffectQualityMinValueLowPrioEffects)) + CGameGlobals.EffectQualityMinValueLowPrioEffects;
                    }
                } 
                break;
            case ScenePrioLevel.Normal:
                {
                    if (_performanceIndex <= CGameGlobals.PerformanceIndexMin)
                    {
                        newSceneAttenuation = CGameGlobals.EffectQualityMinValueNormalPrioEffects;
                    }
                    else if (_performanceIndex > CGameGlobals.PerformanceIndexRef)
                    {
                        newSceneAttenuation = CGameGlobals.EffectQualityMaxValue;
                    }
                    else
                    {
                        newSceneAttenuation = (_performanceIndex * (CGameGlobals.EffectQualityMaxValue - CGameGlobals.EffectQualityMinValueNormalPrioEffects)) + CGameGlobals.EffectQualityMinValueNormalPrioEffects;
                    }
                }
                break;
            case ScenePrioLevel.High:
                {
                    if (_performanceIndex <= CGameGlobals.PerformanceIndexMin)
                    {
                        newSceneAttenuation = CGameGlobals.EffectQualityMinValueHighPrioEffects;
                    }
                    else if (_performanceIndex > CGameGlobals.PerformanceIndexRef)
                    {
                        newSceneAttenuation = CGameGlobals.EffectQualityMaxValue;
                    }
                    else
                    {
                        newSceneAttenuation = (_performanceIndex * (CGameGlobals.EffectQualityMaxValue - CGameGlobals.EffectQualityMinValueHighPrioEffects)) + CGameGlobals.EffectQualityMinValueHighPrioEffects;
                    }
                }
                break;
            default:
                break;
        }

        CDralaviaDebug.Log(newSceneAttenuation.ToString());
        return newSceneAttenuation;
    }

    /// <summary>
    /// Modifies the scene effect quality.
    /// </summary>
    /// <param name="_oldPerformanceIndex">Old performance index.</param>
    /// <param name="_newPerformanceIndex">New performance index.</param>
    private void ChangeSceneEffectQuality(float _oldPerformanceIndex, float _newPerformanceIndex)
    {        
        // Undo must come first, because the emission multipliers are scaled in place rather than
        // set to absolute values.
        ResetSceneEffectQuality(_oldPerformanceIndex);        
        SetSceneEffectQuality(_newPerformanceIndex);
    }

    /// <summary>
    /// Sets the scene effect quality.
    /// </summary>
    /// <param name="_PerformanceIndex">Performance index.</param>
    private void SetSceneEffectQuality(float _PerformanceIndex)
    {
        // An index of exactly 1.0 is treated as unscaled, so no multipliers are applied.
        // ResetSceneEffectQuality skips the same value, which keeps the two symmetric.
        if (SceneControl != null && _PerformanceIndex != 1.0f)
        {
            float qualityValue =  GetSceneEffectQualityValue(_PerformanceIndex, ScenePrioLevel.Low);
            SetScenePrioGroupEffectQuality(SceneControl.LowPrioEffects, qualityValue);
            
            qualityValue = GetSceneEffectQualityValue(_PerformanceIndex, ScenePrioLevel.Normal);
            SetScenePrioGroupEffectQuality(SceneControl.NormalPrioEffects, qualityValue);

            qualityValue = GetSceneEffectQualityValue(_PerformanceIndex, ScenePrioLevel.High);
            SetScenePrioGroupEffectQuality(SceneControl.HighPrioEffects, qualityValue);
        }
    }

    /// <summary>
    /// Resets the scene effect quality.
    /// </summary>
    /// <param name="_oldPerformanceIndex">Old performance index.</param>
    private void ResetSceneEffectQuality(float _oldPerformanceIndex)
    {
        // Multiplies by the reciprocal of what SetSceneEffectQuality applied for the same index,
        // e.g. 0.625 is undone with 1.6. A quality of 0 or below passes 0 instead, which toggles
        // the active state back.
        if (SceneControl != null && _oldPerformanceIndex != 1.0f)
        {
            float qualityValue = GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.Low);
            float resultValue;
            if (qualityValue <= 0.0f)
            {
                resultValue = 0.0f;
            }
            else
            {
                resultValue = (1.0f / qualityValue);
            }
            SetScenePrioGroupEffectQuality(SceneControl.LowPrioEffects, resultValue);

            qualityValue = GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.Normal);
            if (qualityValue <= 0.0f)
            {
                resultValue = 0.0f;
            }
            else
            {
                resultValue = (1.0f / qualityValue);
            }
            SetScenePrioGroupEffectQuality(SceneControl.NormalPrioEffects, resultValue);

            qualityValue = GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.High);
            if (qualityValue <= 0.0f)
            {
                resultValue = 0.0f;
            }
            else
            {
                resultValue = (1.0f / qualityValue);
            }
            SetScenePrioGroupEffectQuality(SceneControl.HighPrioEffects, resultValue);
        }
    }

    /// <summary>
    /// Sets the scene priority group effect quality.
    /// </summary>
    /// <param name="_group">Group.</param>
    /// <param name="_qualityValue">Quality value.</param>
    private void SetScenePrioGroupEffectQuality(GameObject[] _group, float _qualityValue)
    {
        // A positive value scales the rate-over-time and rate-over-distance multipliers in place.
        // A value of 0 or below does not scale anything; it flips the object's active state, so a
        // set followed by a reset deactivates and then reactivates it. Elements without a
        // ParticleSystem are skipped.
        for(int i = 0; i < _group.Length; ++i)
        {            
            ParticleSystem particleSystem = _group[i].GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                if (_qualityValue > 0)
                {
                    ParticleSystem.EmissionModule emission = particleSystem.emission;
                    emission.rateOverDistanceMultiplier *= _qualityValue;

                    emission.rateOverTimeMultiplier *= _qualityValue;
                }
                else if (particleSystem.gameObject.activeSelf)
                {
                    particleSystem.gameObject.SetActive(false);
                }
                else
                {
                    particleSystem.gameObject.SetActive(true);
                }
            }
        }
    }


    //----------------------------------------------------------------------    
    #endregion methods

} // class CSceneManager
