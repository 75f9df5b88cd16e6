/*
 * Visual-script node that parses the Values string into a weighted string set once when the script
 * starts, then draws a fresh random string from it on every Update.
 */
using Dralavia;
using Dralavia.Utils;
using Dralavia.VSL;

namespace Game
{
    [VSLNode("Weighted String Set", "Value Provider/")]
    public class CWeightedStringSetNode : CVSLNode
    {
        [NodeInputContactField("Values")]
        private CStringContact m_InputValues;

        [NodeOutputContactField("RandomValue")]
        private CStringContact m_OutputValue;

        private CWeightedStringSet m_weightedSet;

        public override void OnVSLStarted(bool _isNew)
        {
            base.OnVSLStarted(_isNew);
            // Parsing happens only at start, so later changes to the Values input take effect only
            // on the next start.
            m_weightedSet = CWeightedStringSet.Parse(m_InputValues.Value);
        }

        public override void Update()
        {
            base.Update();
            m_OutputValue.Value = m_weightedSet.GetRandomValue();
        }
    }
}
