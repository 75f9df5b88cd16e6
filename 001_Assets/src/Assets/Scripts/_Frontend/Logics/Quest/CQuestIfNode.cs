/*
 * Visual-script branch node that, on every Update, reads the Condition input and fires either On
 * True or On False, so exactly one of the two outputs executes per update.
 */
using Dralavia.VSL;

namespace Game
{
    [VSLNode("If", "Logic/")]
    public class CQuestIfNode : CVSLNode
    {
        [NodeInputContactField("Condition")]
        private CBoolContact m_InputValue;

        [NodeOutputContactField("On True")]
        private CExecContact m_OutputExecTrue;

        [NodeOutputContactField("On False")]
        private CExecContact m_OutputExecFalse;

        public override void Update()
        {
            base.Update();

            if (m_InputValue.Value)
                m_OutputExecTrue.Execute();
            else
                m_OutputExecFalse.Execute();
        }
    }
}
