/** \brief	A queued change of the logic stack, processed by CLogicManager at its next update. */
public class CLogicCommand
{
    public enum ECommand
    {
        ADD,
        ADD_EXCLUSIVE,
        REMOVE,
        REMOVE_SINGLE,
        REMOVE_ALL
    }

    public CLogic Logic;
    public CLogicParams Param;
    public ECommand Command;

    public override string ToString()
    {
        return "Command: " + Command + " Logic: " + (Logic == null ? "null" : Logic.ToString());
    }
}
