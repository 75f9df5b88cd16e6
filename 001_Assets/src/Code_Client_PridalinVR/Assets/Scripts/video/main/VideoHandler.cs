using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Game.Input;
using Game.Hud;

namespace Game.Video
{
    public class VideoHandler : MonoBehaviour
    {
        [SerializeField]
        private VideoClipProperty[] VideoClips = new VideoClipProperty[0];

        [SerializeField]
        private Camera VideoCamera = null;

        [SerializeField]
        private AudioSource AudioPlayer = null;

        [SerializeField]
        private CHud3DFaderComponent VideoFader = null;

        [SerializeField]
        private TextAssignerDRALAVIA m_Subtitle = null;

        [SerializeField]
        private Renderer PlayGroundRenderer = null;

        //----------------------------------------
        // PRIVATE 
        //----------------------------------------

        private bool m_EndHandled = false;
        private float m_PlayTime = -1.0f;
        private bool m_InputAllowed = false;

        private VideoPlayerDralaviaBase m_VideoPlayerDralavia = null;

        private VideoClipProperty m_CurClip = null;

        // Setup VideoPlayer, PlayGround, CallbackEvent etc ...
        private void Awake()
        {
            if (PlayGroundRenderer == null)
                m_VideoPlayerDralavia = new VideoPlayerDralavia(VideoCamera, null);
            else
                m_VideoPlayerDralavia = new VideoPlayerDralavia(VideoCamera, PlayGroundRenderer.gameObject);

            m_VideoPlayerDralavia.OnVideoFinshed += OnVideoFinshed;

            if (VideoFader != null)
                VideoFader.AnimOut(true);
        }

        private void OnVideoFinshed(VideoPlayerDralaviaBase _player)
        {
            Debug.Log("RECIEVE FINISH EVENT");

            if (VideoFader != null)
            {
                VideoFader.AnimOut(false);
            }
            else
            {
                HandleVideoEnd();
            }
        }

        // Use this for initialization
        private void Start()
        {
            if (m_Subtitle != null)
                m_Subtitle.Text = "";
        }

        private string FetchClipFromCutscene(CVideoLogicParams.eCUTSCENE _cutscene)
        {
            m_CurClip = null;

            if (VideoClips == null || _cutscene == CVideoLogicParams.eCUTSCENE.NONE)
                return null;

            foreach (VideoClipProperty clip in VideoClips)
            {
                if (clip != null && clip.Clip == _cutscene && !string.IsNullOrEmpty(clip.File))
                {
                    m_CurClip = clip;
                    return clip.File;
                }
            }

            return null;
        }

        public void Play(CVideoLogicParams.eCUTSCENE _cutscene)
        {
            m_PlayTime = -1.0f;

            if (m_VideoPlayerDralavia == null)
            {
                HandleVideoEnd();
                return;
            }

            string video = FetchClipFromCutscene(_cutscene);

            if (string.IsNullOrEmpty(video))
            {
                HandleVideoEnd();
                return;
            }

            if (m_VideoPlayerDralavia.Play(video))
            {
                if (AudioPlayer != null && m_CurClip != null)
                {
                    AudioClip clip = m_CurClip.Audio;
                    if (clip != null)
                    {
                        AudioPlayer.clip = clip;
                        AudioPlayer.Play();
                    }
                }

                m_PlayTime = 0.0f;

                if (VideoFader != null)
                {
                    VideoFader.AnimIn(false);
                    VideoFader.SetMessageReciever(gameObject);
                }
            }
            else
            {
                HandleVideoEnd();
            }
        }

        public void Stop()
        {
            m_PlayTime = -1.0f;

            if (m_VideoPlayerDralavia != null)
            {
                m_VideoPlayerDralavia.Stop();
            }

            if (VideoFader != null && m_InputAllowed == true)
            {
                VideoFader.AnimOut(false);
            }
            else
            {
                HandleVideoEnd();
            }

            m_InputAllowed = false;
        }

        private void OnHudAnimEnd(CHudAnimHandler _obj)
        {
            if(!_obj.Equals(VideoFader))
                return;

            if (_obj.IsIn == false)
            {
                HandleVideoEnd();
            }
            else
            {
                m_InputAllowed = true;
            }
        }

        private void HandleVideoEnd()
        {
            if (m_EndHandled == true)
                return;

            if (CVideoLogic.Instance != null)
                CVideoLogic.Instance.NotifyVideoEnd();

            if (AudioPlayer != null)
                AudioPlayer.Stop();

            m_EndHandled = true;
        }

        private void Update()
        {
            if (m_VideoPlayerDralavia != null)
                m_VideoPlayerDralavia.Update();

            // on release => Stop video
            bool skipVideo = false;
            if ((CLogicStarter.DebugStart || skipVideo) && m_VideoPlayerDralavia != null && 
                m_InputAllowed &&
                m_VideoPlayerDralavia.IsPlaying() && InputHandler.PlayerInput.AnyReleased())
            {
                Stop();
            }

            if (m_PlayTime < 0.0f)
            {
                if (m_Subtitle != null)
                    m_Subtitle.gameObject.SetActive(false);
                return;
            }

            m_PlayTime += Time.deltaTime;

            bool handleSubtitles = false;

            if (m_CurClip != null && m_Subtitle != null && handleSubtitles)
            {
                foreach (VideoSubtitleProperty prop in m_CurClip.SubTitles)
                {
                    switch (prop.SubTitleState)
                    {
                        case VideoSubtitleProperty.eSubTitleState.IDLE:
                            {
                                if (m_PlayTime >= prop.OnTime && prop.LocaId > 0)
                                {
                                    prop.SubTitleState = VideoSubtitleProperty.eSubTitleState.PLAY;
                                    m_Subtitle.LocaId = prop.LocaId;
                                    m_Subtitle.gameObject.SetActive(true);
                                }
                            }
                            break;

                        case VideoSubtitleProperty.eSubTitleState.PLAY:
                            {
                                if (m_PlayTime >= prop.OffTime)
                                {
                                    prop.SubTitleState = VideoSubtitleProperty.eSubTitleState.FINISHED;
                                    m_Subtitle.gameObject.SetActive(false);
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
