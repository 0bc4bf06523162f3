// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface ISelectedSolutionListener, as the PLC languages name it:
// told when the user picks an auto-completion solution; may move the cursor.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface ISelectedSolutionListener
    {
        void OnSolutionSelected(SelectedSolutionInfo selectedSolutionInfo);
    }
}
