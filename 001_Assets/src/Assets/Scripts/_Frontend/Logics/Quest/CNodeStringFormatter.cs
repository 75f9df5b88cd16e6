using System.Text.RegularExpressions;
using Dralavia;
using Dralavia.VSL;

namespace Game
{
    public static partial class CNodeStringFormatter
    {
        /// <summary>
        /// Matches a brace-wrapped run of word/space segments joined by dots. For "{var.score}",
        /// Data is "var.score".
        /// </summary>
        public const string ValueRegex = @"(?<CompleteMatch>\{(?<Data>[\w\s]+(?:\.[\w\s]+)*)\})";

        /// <summary>
        /// Replaces all occurrences of input and output values in a given string.
        /// The syntax for input and output values is
        /// 
        /// {path[.innerMember1[.innerMemberX]]}
        ///
        /// where the path denotes the path of the contact in the node graph
        /// e.g.: L22N8C2, where L22 is the layer, Node 8 (unique node id) and Contact 2
        ///
        /// For connected contacts, innerMemberN is either "Inputs" or "Outputs",
        /// and allows you to find your way to to the contact, to retrieve its value.
        /// 
        /// To resolve variables, the syntax is:
        ///
        /// {var.variableName}
        ///
        /// </summary>
        public static string GetFormattedText(string rawText, CVSLNode startNode)
        {
            MatchCollection matches = new Regex(ValueRegex).Matches(rawText);

            // Match indices refer to the original text, so offset holds the net length change of
            // earlier replacements. Replacing "{a}" (3 chars) with "10" (2) shifts later matches
            // by -1.
            int offset = 0;
            foreach (Match match in matches)
            {
                // A path that resolves to null is rendered as "PNF".
                string sValue = GetValue(match.Groups["Data"].Value, startNode)?.ToString() ?? "PNF";
                int offsetDelta = sValue.Length - match.Length;

                rawText = rawText.Remove(match.Index + offset, match.Length);
                rawText = rawText.Insert(match.Index + offset, sValue);
                offset += offsetDelta;
            }

            return rawText;
        }

        private static object GetValue(string path, CVSLNode startNode)
        {
            var keys = path.Split('.');
            // Only exactly two segments with "var" first count as a variable. "var.a.b" is
            // traversed as a contact path.
            if (keys[0] == "var" && keys.Length == 2)
            {
                // it is a variable
                return GetVariableValue(keys[1], startNode.ParentContainer);
            }

            return TraversePath(keys, 0, startNode);
        }

        private static object TraversePath(string[] pathParts, int curIdx, CNode curNode)
        {
            // On the last segment an input wins over an output with the same name.
            if (pathParts.Length - 1 == curIdx)
            {
                // current idx is last idx - we should have reached the node representing our path segment
                CTypedNodeContact input = curNode.GetInput(pathParts[curIdx]) as CTypedNodeContact;
                if (input != null)
                {
                    return input.GetValueAsObject();
                }

                CTypedNodeContact output = curNode.GetOutput(pathParts[curIdx]) as CTypedNodeContact;
                if (output != null)
                {
                    return output.GetValueAsObject();
                }

                return null;
            }

            // Intermediate segments follow inputs only, through their first connection. Such an
            // input needs at least one connection.
            CTypedNodeContact inContact = curNode.GetInput(pathParts[curIdx]) as CTypedNodeContact;
            if (inContact != null)
            {
                // we need to check the next path part inside the connected node
                CNode connectedNode = inContact.Connections[0].StartNode;
                return TraversePath(pathParts, curIdx + 1, connectedNode);
            }

            return null;
        }
    }
}
