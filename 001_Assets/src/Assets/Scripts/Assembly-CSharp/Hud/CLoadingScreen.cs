using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// Loading-screen HUD. currentInstance is set in OnStart and cleared in OnEnd, so it is null
	/// before start and after end.
	/// </summary>
	public class CLoadingScreen : CLogicUGui
	{
		public static CLoadingScreen currentInstance = null;
		public CLoadingScreen()
		{
			// Hud File
			base.Scene = "LoadingScreen";
		}
		// ----------------------------------------------------------------------------
		public bool Enabled
		{
			get { return m_bEnabled; }
		}
		// ----------------------------------------------------------------------------
		public float TargetProgress
		{
			get { return m_fTargetProgress; }
			set { m_fTargetProgress = value; }
		}
		// ----------------------------------------------------------------------------
		public float Progress
		{
			get { return m_fProgress; }
			set
			{
				// Accepts only increases or an explicit 0, so the bar never moves backwards except
				// on a reset. At 0.6, setting 0.4 is ignored and setting 0 resets.
				if (value > m_fProgress || value == 0)
				{
					m_fProgress = value;
				}
			}
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// Resets the loading screen to initial Progress
		/// </summary>
		public void Reset()
		{
			// Writes the fields directly, bypassing the setter's rule. The target goes back to 1,
			// so the bar fills completely unless the target is lowered again.
			m_fProgress = 0.0f;
			m_fTargetProgress = 1.0f;

			ClearProgressDebugText();
			m_loadingBar.SetProgress(m_fProgress);
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// enables the loading screen and shows the current Progress of loading
		/// </summary>
		public void ShowLoading(bool _StopMusic = false, ETheme _theme = ETheme.DEFAULT)
		{
			// initialize background
			m_Background.RandomizeTipImage();

			// Random.Range with ints excludes the maximum, so NumTips 5 gives ids 11 to 15.
			// NumTips 0 gives Range(0, 0), which returns 0, so the id is 11.
			m_TipsText.LocaId = 11 + UnityEngine.Random.Range(0, CStaticDataManager.Instance.GetInt("NumTips"));
			

			// Drops any callback and delays left from an earlier show, so a new show never fires
			// an old delegate.
			delayedLoadingDelegate = null;
			m_fPostLoadDelay = 0.0f;
			m_fLoadingOverlayDelay = 0.0f;

			// stop music
			if (_StopMusic)
			{
				Sound.CSoundManager.StopMusic();
			}
			Sound.CSoundManager.StopAllAtmos();

			// activate first slot
			GuiScreens[0].gameObject.SetActive(true);

			SetTheme(_theme);

			if (_theme == ETheme.DEFAULT)
			{
				m_fLoadingOverlayDelay = 0.0f;
				if (m_LoadingOverlay != null)
				{
					m_LoadingOverlay.SetActive(true);
				}
			}
			else
			{
				// The overlay stays hidden here and is switched on from OnUpdate once this delay
				// runs out.
				m_fLoadingOverlayDelay = 0.01f;
				if (m_LoadingOverlay != null)
				{
					m_LoadingOverlay.SetActive(false);
				}
			}

			m_bEnabled = true;
		}

		// ----------------------------------------------------------------------------
		public delegate void DelayedLoadingDelegate();
		/// <summary>
		/// The delegate runs once from OnUpdate, about one second after showing, and only while the
		/// screen is enabled. With a null delegate there is no delay.
		/// </summary>
		public void ShowDelayedLoading(DelayedLoadingDelegate _delegate, bool _StopMusic = false, ETheme _theme = ETheme.DEFAULT)
		{
			ShowLoading(_StopMusic, _theme);

			if (_delegate != null)
			{
				delayedLoadingDelegate = _delegate;
				// 1 second delay should be enough for the black foreground overlay to be fully opaque
				m_fPostLoadDelay = 1.0f;
			}
		}

		// ----------------------------------------------------------------------------
		/// <summary>
		/// disables the loading screen
		/// </summary>
		public void HideLoading()
		{
			// deactivate first slot again
			GuiScreens[0].gameObject.SetActive(false);
			m_bEnabled = false;
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// Forces the visibility of the loading bar
		/// </summary>
		/// <param name="_bVisible">If set to <c>true</c> shows the loading bar, otherwise hides it.</param>
		public void SetLoadingBarVisible(bool _bVisible)
		{
			m_loadingBar.GetRootElement().gameObject.SetActive(_bVisible);
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// Called when the game starts
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();

			// initialize members
			m_Background = FindElement<ImageDRALAVIA>("Background", true); 

			m_TipsText = FindElement<TextAssignerDRALAVIA>("Tips", true);
			

			// initialize loading bar
			Image progressImage = FindElement<Image>("ProgressBar",true);
			RectTransform loadingBarBg = FindTransform("ProgressBarBg",true);
			m_loadingBar = new CUGuiProgressBarBase(progressImage, null, loadingBarBg, null);

			// special Loading for debugtext
			m_ProgressDebugTextfield =  FindElement<Text>("txt_Debug", false);

			// setup themes
			m_ThemeObjects[(int)ETheme.DEFAULT] = FindTransform("MainContent", true).gameObject;

			m_LoadingOverlay = FindTransform("LoadingOverlay", true).gameObject;

			// Set before HideLoading, so currentInstance is valid even while the screen is hidden.
			currentInstance = this;
			SetTheme(ETheme.DEFAULT);

			// The overlay stays off until ShowLoading decides whether to show it at once or after
			// a delay.
			if (m_LoadingOverlay != null)
			{
				m_LoadingOverlay.SetActive(false);
			}
			HideLoading();

			// IsInitDone turns true only after every element is found and the screen is hidden.
			m_InitDone = true;
		}

		// ----------------------------------------------------------------------------
		private void SetTheme(ETheme _theme)
		{
			// Leaves exactly one theme object active. With NUM_THEMES equal to one, only the
			// DEFAULT slot exists, and OnStart fills it.
			for (int i = 0; i < (int)ETheme.NUM_THEMES; ++i)
			{
				m_ThemeObjects[i].gameObject.SetActive(i == (int)_theme);
			}
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// called when the game ends
		/// </summary>
		public override void OnEnd()
		{
			base.OnEnd();
			currentInstance = null;
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// Standard logic update call
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			if (m_bEnabled)
			{
				UpdateLoadingBar();

				// This countdown uses Time.deltaTime, while the bar advances by
				// CUtils.DeltaTimeUnaffected. The delay is clamped to 0, so the delegate fires
				// only once.
				if (m_fPostLoadDelay > 0.0f)
				{
					m_fPostLoadDelay -= Time.deltaTime;
					if (m_fPostLoadDelay <= 0.0f)
					{
						m_fPostLoadDelay = 0.0f;
						if (delayedLoadingDelegate != null)
						{
							delayedLoadingDelegate();
						}
					}
				}

				// The overlay delay counts down only after the post-load delay has finished, so
				// the overlay appears after the delegate has run.
				if (m_fLoadingOverlayDelay > 0.0f && m_fPostLoadDelay <= 0.0f)
				{
					m_fLoadingOverlayDelay -= Time.deltaTime;
					if (m_fLoadingOverlayDelay <= 0.0f)
					{
						m_fLoadingOverlayDelay = 0.0f;
						if (m_LoadingOverlay != null)
						{
							m_LoadingOverlay.SetActive(true);
						}
					}
				}
			}
		}
		// ----------------------------------------------------------------------------
		/// <summary>
		/// Standard Loading bar update behaviour
		/// </summary>
		private void UpdateLoadingBar()
		{
			if (m_fProgress < m_fTargetProgress)
			{
				// Moves toward the target by CUtils.DeltaTimeUnaffected per update and is clamped
				// so it never overshoots. If the target is below the current value, nothing
				// changes.
				m_fProgress += CUtils.DeltaTimeUnaffected;
				if (m_fProgress > m_fTargetProgress)
				{
					m_fProgress = m_fTargetProgress;
				}
			}

			m_loadingBar.SetProgress(m_fProgress);
		}

		//------------------------------------------------------------------ 
		/// <summary>
		/// Resets the debug text to empty string
		/// </summary>
		/// <seealso cref="SetProgressDebugText()"/>
		public void ClearProgressDebugText()
		{
			m_progressDebugText = "";
			m_progressDebugTextAdditional = "";

			UpdateProgressDebugTextfield();
		}

		//------------------------------------------------------------------ 
		/// <summary>
		/// Sets the debug text to _text
		/// </summary>
		/// <param name="_text">Debug Text</param>
		/// <seealso cref="ClearProgressDebugText()"/>
		public void SetProgressDebugText(string _text)
		{
			m_progressDebugText = _text;

			UpdateProgressDebugTextfield();
		}

		//------------------------------------------------------------------ 
		/// <summary>
		/// Adds to the debug text
		/// </summary>
		/// <param name="_text">Debug Text additional</param>
		/// <seealso cref="ClearProgressDebugText()"/>
		public void SetProgressDebugTextAdditional(string _text)
		{
			// Appends, while SetProgressDebugText replaces; only ClearProgressDebugText empties
			// this part.
			m_progressDebugTextAdditional += _text;

			UpdateProgressDebugTextfield();
		}

		//------------------------------------------------------------------ 
		private void UpdateProgressDebugTextfield()
		{
		}
		
		#region fields

		private DelayedLoadingDelegate delayedLoadingDelegate;
		
		private UnityEngine.UI.ImageDRALAVIA m_Background;
		
		private UnityEngine.UI.TextAssignerDRALAVIA m_TipsText;

		// a visual player element
		private CUGuiProgressBarBase m_loadingBar;

		private GameObject m_LoadingOverlay = null;
		
		private bool m_bEnabled = false;
		
		private float m_fProgress = 0.0f; // A variable used to display a value within the rage of [ 0..1 ] in the GUI
		private float m_fTargetProgress = 1.0f; // A variable used to display a value within the rage of [ 0..1 ] in the GUI
		private float m_fProgressBarMinWidth = 55.0f;
		private float m_fProgressBarMaxWidth = 0.0f;
		private string m_progressDebugText = "";
		private string m_progressDebugTextAdditional = "";
		private Text m_ProgressDebugTextfield;

		private bool m_InitDone = false;
		public bool IsInitDone { get { return m_InitDone; } }

		private float m_fLoadingOverlayDelay = 0.0f;
		private float m_fPostLoadDelay = 0.0f;

		private GameObject[] m_ThemeObjects = new GameObject[(int)ETheme.NUM_THEMES];

		#endregion
			
		public enum ETheme
		{
			DEFAULT,
			NUM_THEMES,
		};
	}
}
