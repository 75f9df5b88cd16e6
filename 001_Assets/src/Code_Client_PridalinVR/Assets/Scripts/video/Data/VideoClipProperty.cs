/*
 * Describes one cutscene clip as set in the inspector: its cutscene id, file name, subtitle list
 * and a German and an English audio track, all exposed read-only.
 */
using UnityEngine;

namespace Game.Video
{
    [System.Serializable]
    public class VideoClipProperty
    {
        [SerializeField]
        private string clipFile = "";

        [SerializeField]
        private CVideoLogicParams.eCUTSCENE clip = CVideoLogicParams.eCUTSCENE.NONE;

        [SerializeField]
        private VideoSubtitleProperty[] subTitle = new VideoSubtitleProperty[0];

        [SerializeField]
        private AudioClip AudioGER = null;
        [SerializeField]
        private AudioClip AudioENG = null;

        public CVideoLogicParams.eCUTSCENE Clip
        {
            get { return clip; }
        }

        public string File
        {
            get { return clipFile; }
        }

        public VideoSubtitleProperty[] SubTitles
        {
            get { return subTitle; }
        }

        /// <summary>
        /// Returns the German track only when the current language is GER; any other language gets
        /// the English track, which is null if none is assigned.
        /// </summary>
        public AudioClip Audio
        {
            get
            {
                CLanguageManager.EAVIABLELANGUAGES lang = CLanguageManager.CurLanguage;

                if (lang == CLanguageManager.EAVIABLELANGUAGES.GER)
                    return AudioGER;
                else
                    return AudioENG;
            }
        }
    }
}
