// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class ConfirmedFinishResult, as the PLC languages name it:
// what a confirmed auto-completion solution does: the text it inserts, the range it replaces and how the list finishes.
namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class ConfirmedFinishResult
    {
        public ChangeRange ReplaceRange { get; set; }

        public string FinishingText { get; set; }

        public IntellisenseRange.CompletionListFinishMode FinishingMode { get; set; }
    }
}
