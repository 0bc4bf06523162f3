// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IAutoCompletionSolutionProvider.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IAutoCompletionSolutionProvider
    {
        int Count { get; }
        bool CanContainIntermediateSolution { get; }
        IAutoCompleteSolution this[int index] { get; }
    }
}
