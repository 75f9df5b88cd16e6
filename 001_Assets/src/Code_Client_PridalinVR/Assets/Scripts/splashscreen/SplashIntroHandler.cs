/*
 * Drives the splash intro. On the first Update it waits NoVideoAddDelay seconds and then treats
 * the video as ended, which shows the animator's object. When the animation reports its end, the
 * handler tells the game init object that the intro is finished. SplashIntroAnimMessage sits on
 * another object and forwards its OnIntroFinished call to the handler by SendMessage. The two
 * Handled flags make the video-end and anim-end steps each run once, whichever path calls them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Game.Video;

namespace Game.Splash
{
    public class SplashIntroAnimMessage : MonoBehaviour
    {
        [SerializeField]
        private SplashIntroHandler IntroHandler = null;

        private void OnIntroFinished()
        {
            // SendMessage reaches the handler's private OnAnimFinished by name; with no handler
            // assigned, the call does nothing.
            if (IntroHandler != null)
                IntroHandler.SendMessage("OnAnimFinished");
        }
    }
    
    public class SplashIntroHandler : MonoBehaviour
    {
        [SerializeField]
        [Range(0.1f, 5.0f)]
        private float NoVideoAddDelay = 0.1f;

        [SerializeField]
        private Image NoVideoStartImage = null;

        [SerializeField]
        private Camera VideoCamera = null;

        [SerializeField]
        private Renderer PlayGroundRenderer = null;

        [SerializeField]
        private Animator m_Animator = null;

        [SerializeField]
        private string SplashVideo = "";

        private bool m_VideoEndHandled = false;
        private bool m_AnimEndHandled = false;
        private bool m_InputAllowed = false;

        private bool m_bSequenceStarted = false;

        private void Awake()
        {
            if (NoVideoStartImage != null)
                NoVideoStartImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// The animated object stays hidden until HandleVideoEnd activates it.
        /// </summary>
        private void Start()
        {
            // Oversized for FreeMotion Usage, so that hidden until video is finished
            if (m_Animator != null)
                m_Animator.gameObject.SetActive(false);
        }

        private IEnumerator DelayNoVideoImage()
        {
            yield return new WaitForSeconds(NoVideoAddDelay);

            HandleVideoEnd();
        }

        private string FetchIntroVideo()
        {
            string video = SplashVideo;
            if (string.IsNullOrEmpty(video))
                return null;

            return video;
        }

        private void Play()
        {
            // The inspector range keeps the delay between 0.1 and 5 seconds, so the coroutine path
            // is the normal one; a value of zero or less ends the video step at once.
            if (NoVideoAddDelay > 0.0f)
                StartCoroutine(DelayNoVideoImage());
            else
                HandleVideoEnd();
        }

        private void OnVideoFinshed(VideoPlayerDralaviaBase _player)
        {
            Debug.Log("RECIEVE FINISH EVENT");

            HandleVideoEnd();
        }

        private void HandleVideoEnd()
        {
            // Guards against a second end call, for example from both the delay coroutine and
            // OnVideoFinshed.
            if (m_VideoEndHandled == true)
                return;

            m_VideoEndHandled = true;

            Debug.Log("HANDLE VIDEO FINISH");

            // Without an animator the animation stage is skipped and the intro finishes
            // immediately.
            if (m_Animator != null)
                m_Animator.gameObject.SetActive(true);
            else
                OnAnimFinished();
        }

        private void OnAnimFinished()
        {
            if (m_AnimEndHandled == true)
                return;

            m_AnimEndHandled = true;

            // send next event to main-class to show terms of use or auto load
            Debug.Log("HANDLE ANIM FINISH EVENT");

            // The finish message goes only to an existing game init object whose name does not
            // contain "Auto"; otherwise the sequence stops here.
            if (CDralaviaGameInit.Instance != null && !CDralaviaGameInit.Instance.name.Contains("Auto"))
                CDralaviaGameInit.Instance.SendMessage("OnSplashIntroFinished");
        }

        private void Update()
        {
            // Hack to wait until start up process is finished
            if (!m_bSequenceStarted)
            {
                m_bSequenceStarted = true;
                Play();
            }
        }
    }
}
