// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IAutoCompletionSelectedSolution, as the PLC languages name it.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IAutoCompletionSelectedSolution
    {
        void SetSolution(object value);
    }
}
