/*
 * Wraps Unity's VideoPlayer behind an abstract player that raises OnVideoFinshed when a clip ends.
 * The concrete player hides the playground object, adds a VideoPlayer to the given camera's
 * GameObject and plays .mp4 files from the streaming assets folder by name. The component's
 * loopPointReached event, with looping off, triggers the finish event.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Video;

namespace Game.Video
{
    public abstract class VideoPlayerDralaviaBase
    {
        public delegate void EventHandler(VideoPlayerDralaviaBase _player);
        public event EventHandler OnVideoFinshed;

        /// <summary>
        /// The private parameterless constructor forces subclasses to call the
        /// camera-and-playground constructor, which itself stores nothing.
        /// </summary>
        private VideoPlayerDralaviaBase(){}
        
        public VideoPlayerDralaviaBase(Camera _camera, GameObject _playGround)
        {

        }

        protected void SendFinishEvent()
        {
            Debug.Log("DO SEND FINISH EVENT");

            if (OnVideoFinshed != null)
                OnVideoFinshed(this);
        }

        public abstract bool Play(string _clipName);

        public abstract void Stop();

        public abstract bool IsPlaying();

        public abstract void Update();
    }

    public class VideoPlayerDralavia : VideoPlayerDralaviaBase
    {
        public VideoPlayerDralavia(Camera _camera, GameObject _playGround):base(_camera, _playGround)
        {
            if (_playGround != null)
                _playGround.SetActive(false);

            // A null camera leaves m_VideoPlayer null; after that Play and IsPlaying return false
            // and Stop does nothing.
            InitPlayer(_camera);
        }

        public override bool Play(string _clipName)
        {
            return OnPlay(_clipName);
        }

        public override void Stop()
        {
            OnStop();
        }

        public override bool IsPlaying()
        {
            return IsVideoPlaying();
        }

        public override void Update()
        {
        }

        private VideoPlayer m_VideoPlayer = null;

        private void InitPlayer(Camera _camera)
        {
            if (_camera != null)
            {
                m_VideoPlayer = _camera.gameObject.AddComponent<VideoPlayer>();
                m_VideoPlayer.playOnAwake = false;
                m_VideoPlayer.isLooping = false;
                // Looping is off, so loopPointReached fires once at the end of the clip and is
                // passed on as the finish event.
                m_VideoPlayer.loopPointReached += EndReached;
            }
        }

        private void EndReached(VideoPlayer vp)
        {
            SendFinishEvent();
        }

        private bool OnPlay(string _video)
        {
            if (m_VideoPlayer == null)
                return false;

            // A clip that is already playing is not interrupted; the call returns false.
            if (IsVideoPlaying())
                return false;

            // A name such as intro becomes <streamingAssetsPath>/intro.mp4; if no file exists
            // there, nothing plays and false is returned.
            if (File.Exists(Application.streamingAssetsPath + "/" + _video + ".mp4"))
            {
                m_VideoPlayer.source = VideoSource.Url;
                m_VideoPlayer.url = Application.streamingAssetsPath + "/" + _video + ".mp4";

                m_VideoPlayer.Play();
                return true;
            }

            return false;
        }

        private void OnStop()
        {
            if (m_VideoPlayer == null)
                return;

            m_VideoPlayer.Stop();
        }

        private bool IsVideoPlaying()
        {
            if (m_VideoPlayer == null)
                return false;

            return m_VideoPlayer.isPlaying;
        }
    }
}
