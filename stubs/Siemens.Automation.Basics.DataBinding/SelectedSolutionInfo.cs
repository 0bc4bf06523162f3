// Stands in for the host framework's Siemens.Automation.Basics.DataBinding class SelectedSolutionInfo, as the PLC languages name it:
// the text an auto-completion solution inserts and where the cursor goes afterwards.
namespace Siemens.Automation.Basics.DataBinding
{
    public class SelectedSolutionInfo
    {
        public string NewText { get; set; }

        public int CursorPosition { get; set; }
    }
}
