using Dralavia.VSL;

namespace Game
{
    public static partial class CNodeStringFormatter
    {
        /// <summary>
        /// Value of the variable node named _variableName in the container, or null if there is none.
        /// </summary>
        private static object GetVariableValue(string _variableName, CVSLNodeContainer _container)
        {
            foreach (CVariableNode node in _container.GetNodes<CVariableNode>())
            {
                if (node.VariableName == _variableName)
                {
                    return node.GetType().GetProperty("Value").GetValue(node, null);
                }
            }
            return null;
        }
    }
}
