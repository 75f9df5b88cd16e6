/*
 * Visual-script node that writes a fresh random int to its output on every Update.
 */
using Dralavia;
using Dralavia.VSL;

namespace Game
{
    [VSLNode("Random Int", "Value Provider/")]
    public class CRandomIntNode : CVSLNode
    {
        [NodeInputContactField("Min")]
        private CIntContact m_InputMin;

        [NodeInputContactField("MaxExclusive")]
        private CIntContact m_InputMax;

        [NodeOutputContactField("RandomValue")]
        private CIntContact m_OutputValue;

        public override void Update()
        {
            base.Update();
            // The int overload of Random.Range never returns the max: Min 1 and MaxExclusive 4
            // give 1, 2 or 3.
            m_OutputValue.Value = UnityEngine.Random.Range(m_InputMin.Value, m_InputMax.Value);
        }
    }
}
