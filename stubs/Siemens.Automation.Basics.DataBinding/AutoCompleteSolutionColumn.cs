// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompleteSolutionColumn.
namespace Siemens.Automation.Basics.DataBinding
{
    public class AutoCompleteSolutionColumn
    {
    }
}
