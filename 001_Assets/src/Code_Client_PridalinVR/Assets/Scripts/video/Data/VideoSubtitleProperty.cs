/*
 * Holds one subtitle entry: a localisation id, a start time and a duration, plus a runtime play
 * state that Unity does not serialize, so it starts as IDLE.
 */
using UnityEngine;

namespace Game.Video
{
    [System.Serializable]
    public class VideoSubtitleProperty
    {
        [SerializeField]
        private int locaId = -1;

        [SerializeField]
        private float onTime = 0.0f;

        [SerializeField]
        [Range(0, 30)]
        private float duration = 0.0f;

        [System.NonSerialized]
        public eSubTitleState SubTitleState = eSubTitleState.IDLE;

        public int LocaId
        {
            get { return locaId; }
        }

        public float OnTime
        {
            get { return onTime; }
        }

        public float Duration
        {
            get { return duration; }
        }

        /// <summary>
        /// End time of the subtitle; for example, OnTime 2.5 with a duration of 4 gives 6.5.
        /// </summary>
        public float OffTime
        {
            get { return OnTime + duration; }
        }

        public enum eSubTitleState
        {
            IDLE,
            PLAY,
            FINISHED
        }
    }
}
