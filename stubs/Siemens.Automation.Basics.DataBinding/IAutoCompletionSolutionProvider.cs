// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IAutoCompletionSolutionProvider.
using System;
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IAutoCompletionSolutionProvider
    {
        event EventHandler SolutionsAvailable;
        void FreeResources();
        void SetFilter(AutoCompletionFilterInfo filterInfo);
        int Count { get; }
        bool CanContainIntermediateSolution { get; }
        IAutoCompleteSolution this[int index] { get; }
    }
}
