/*
 * Immutable pairing of an auto-complete entry's display data with the object actually returned as
 * the solution, which may differ from what is displayed.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel.NamedValueIntellisenseSupport
{
  // Represents a possible solution value for an auto completion.
  internal class NamedValueAutoCompleteSolution : IAutoCompleteSolution
  {
    /// <inheritdoc/>
    public object Solution { get; }

    /// <inheritdoc/>
    public IPropertyContainer DisplayData { get; }

    /// <inheritdoc/>
    public bool IsIntermediate { get; }

    public NamedValueAutoCompleteSolution(IPropertyContainer displayData, bool isIntermediate, object solution)
    {
      DisplayData = displayData;
      IsIntermediate = isIntermediate;
      Solution = solution;
    }
  }
}
