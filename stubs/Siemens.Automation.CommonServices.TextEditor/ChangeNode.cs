// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class ChangeNode, as the PLC languages name it:
// a position in the text tree of an editor.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class ChangeNode : IChangeNode
    {
        public IPLINode Node { get; set; }

        public int NodeOffset { get; set; }
    }
}
