// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IAutoCompleteSolution.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IAutoCompleteSolution
    {
        IPropertyContainer DisplayData { get; }
        bool IsIntermediate { get; }
        object Solution { get; }
    }
}
