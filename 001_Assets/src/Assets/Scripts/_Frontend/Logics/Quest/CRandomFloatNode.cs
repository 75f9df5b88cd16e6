/*
 * Visual-script node that writes a fresh random float to its output on every Update.
 */
using Dralavia;
using Dralavia.VSL;

namespace Game
{
    [VSLNode("Random Float", "Value Provider/")]
    public class CRandomFloatNode : CVSLNode
    {
        [NodeInputContactField("Min")]
        private CFloatContact m_InputMin;

        [NodeInputContactField("MaxInclusive")]
        private CFloatContact m_InputMax;

        [NodeOutputContactField("RandomValue")]
        private CFloatContact m_OutputValue;

        public override void Update()
        {
            base.Update();
            // The float overload of Random.Range can return both ends, which matches the
            // MaxInclusive input name.
            m_OutputValue.Value = UnityEngine.Random.Range(m_InputMin.Value, m_InputMax.Value);
        }
    }
}
