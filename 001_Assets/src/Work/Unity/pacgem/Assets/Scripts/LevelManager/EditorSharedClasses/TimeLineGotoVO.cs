/*
 * Serializable record that tells the timeline system where to jump: a target timeline, how the
 * frame is chosen and a frame number, plus a target entity and a message type.
 */
using Game.Arena;

namespace Assets.LevelManager.EditorSharedClasses
{
    [System.Serializable]
    public class TimeLineGotoVO
    {

        public string m_targetEntity;
        public EntityMessageType m_messageType;
        public string m_targetTimeline;
        public GotoType m_gotoType;
        public int m_targetFrame;

        public TimeLineGotoVO(string _targetTimeline, GotoType _gotoType, int _targetFrame)
        {
            this.m_targetTimeline = _targetTimeline;
            this.m_gotoType = _gotoType;
            this.m_targetFrame = _targetFrame;
        }

        /// <summary>
        /// The parameterless defaults are the timeline named "this", CustomFrame and frame -1.
        /// </summary>
        public TimeLineGotoVO()
        {
            this.m_targetTimeline = "this";
            this.m_gotoType = GotoType.CustomFrame;
            this.m_targetFrame = -1;
        }
    }
}
