/*
 * Initialize binds the "Get" and "Set" exec inputs to OnGet and OnSet. Both handlers by default
 * only fire the exec output, so an override that still calls the base keeps the chain of execution
 * going.
 */
namespace Dralavia.VSL
{
    /// <summary>
    /// Reads ("Get") or writes ("Set") the variable named VariableName, then fires its "Exec" output.
    /// </summary>
    [NodeInputContact("Get", typeof(CExecContact))]
    [NodeInputContact("Set", typeof(CExecContact))]
    public abstract class CGetSetVariableNode : CVariableModifierBaseNode
    {
        public override void Initialize(int id, string name)
        {
            base.Initialize(id, name);

            CExecContact getContact = GetInput("Get") as CExecContact;
            // An input that is missing or of another contact type is skipped without error.
            if (getContact != null)
            {
                getContact.UpdateNode = false;
                getContact.OnExec += OnGet;
            }

            CExecContact setContact = GetInput("Set") as CExecContact;
            if (setContact != null)
            {
                setContact.UpdateNode = false;
                setContact.OnExec += OnSet;
            }
        }

        protected virtual void OnGet()
        {
            TriggerExecOutput();
        }

        protected virtual void OnSet()
        {
            TriggerExecOutput();
        }
    }
}
