// Stands in for the host framework's Siemens.Automation.Basics.DataBinding class AutoCompletionSolutionListener, as the PLC languages name it:
// the listener an auto-completion hands the selected solution to; it keeps the last one.
namespace Siemens.Automation.Basics.DataBinding
{
    public class AutoCompletionSolutionListener : ISelectedSolutionListener
    {
        public object SelectedSolution { get; set; }

        public void OnSolutionSelected(SelectedSolutionInfo selectedSolutionInfo)
        {
            SelectedSolution = selectedSolutionInfo;
        }
    }
}
