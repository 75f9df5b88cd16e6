/*
 * Serializable holder for a list of timeline jump records, which ConcreteGoToEvent passes to the
 * session's event controller to apply.
 */
using System.Collections.Generic;

namespace Assets.LevelManager.EditorSharedClasses
{
    [System.Serializable]
    public class TimeLinesNavVO
    {
        public List<TimeLineGotoVO> m_gotoDatas = new List<TimeLineGotoVO>(1);

        public TimeLinesNavVO()
        {
        }
        public TimeLinesNavVO(GotoType _defaultGotoType, int _defaultTargetFrame = -1, string _defaultTargetTimeline = "this")
        {

        }
    }
}
