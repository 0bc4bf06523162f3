// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIChangeResult, as the PLC languages name it:
// one change of a PL tree, told with PLIChangedEventArgs: the range of the text it changed.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIChangeResult
    {
        public PLIChangeResult(ChangeRange result)
        {
            Result = result;
        }

        public ChangeRange Result { get; }
    }
}
