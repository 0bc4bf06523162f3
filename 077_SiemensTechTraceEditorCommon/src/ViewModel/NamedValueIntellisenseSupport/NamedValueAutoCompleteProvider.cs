using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel.NamedValueIntellisenseSupport
{
  /// <summary>
  /// An accessor which provides the auto complete service.
  /// </summary>
  internal class NamedValueAutoCompleteProvider : IAutoCompletionSolutionProvider, IServiceProvider
  {
    private readonly List<IAutoCompleteSolution> m_Solutions = new List<IAutoCompleteSolution>();
    private readonly IAutoCompletionDisplayInfo m_AutoCompletionDisplayInfo = new NamedValueAutoCompleteDisplayInfo();


    private readonly Func<IEnumerable<string>> m_PopulateIntellisenseListCallbackMethod;

    private readonly Func<string, object> m_SolutionDecoratorCallback;
    
    private readonly Func<bool> m_IntellisenseEnabledCallback;

    private AutoCompletionFilterReason m_FilterReason;
    private string m_Filter;

    public event EventHandler SolutionsAvailable;

    /// <summary>
    /// Constructs a NamedValueAutoCompleteProvider.
    /// </summary>
    /// <param name="intellisenseEnabledCallback">Callback method to check if the named value intellisense is enabled or not.</param>
    /// <param name="populateIntellisenseListCallbackMethod">Callback method that returns values for the intellisense list.</param>
    /// <param name="solutionDecoratorCallbackMethod">
    ///   Callback method in order to decorate additional information for a name value intellisense entry.
    ///   This additional information can be used in PropertyFunctionProvider.
    ///   If null is passted the entry itself becomes the solution object.
    /// </param>
    public NamedValueAutoCompleteProvider(System.Func<bool> intellisenseEnabledCallback, Func<IEnumerable<string>> populateIntellisenseListCallbackMethod, Func<string, object> solutionDecoratorCallbackMethod = null)
    {
      // The enabled and populate callbacks are invoked on filter changes without null checks, so
      // both must be given. The decorator may be null.
      m_PopulateIntellisenseListCallbackMethod = populateIntellisenseListCallbackMethod;
      m_IntellisenseEnabledCallback = intellisenseEnabledCallback;
      m_SolutionDecoratorCallback = solutionDecoratorCallbackMethod;
    }

    #region IAutoCompletionSolutionProvider Members

    int IAutoCompletionSolutionProvider.Count => m_Solutions.Count;

    /// <summary>
    /// Matches the false passed to every solution in UpdateAutoCompleteSolutions.
    /// </summary>
    bool IAutoCompletionSolutionProvider.CanContainIntermediateSolution => false;

    IAutoCompleteSolution IAutoCompletionSolutionProvider.this[int index] => this.m_Solutions[index];

    #endregion

    #region IServiceProvider Members

    /// <summary>
    /// Only the display info service is offered; every other request gets null.
    /// </summary>
    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IAutoCompletionDisplayInfo))
        return m_AutoCompletionDisplayInfo;

      return null;
    }

    #endregion

    public void FreeResources()
    {
    }

    /// <inheritdoc/>
    public void SetFilter(AutoCompletionFilterInfo filterInfo)
    {
      // The enabled state is asked on every filter change, so switching it takes effect at the
      // next keystroke.
      if (m_IntellisenseEnabledCallback())
      {
        m_Filter = filterInfo.FilterText;
        m_FilterReason = filterInfo.FilterReason;
        UpdateAutoCompleteSolutions();
      }
      else
      {
        // Remove all entries if intellisense is not enabled.
        m_Solutions.Clear();
        // The filter text is reset, but the last filter reason is kept.
        m_Filter = string.Empty;
      }
      
      // Raised in both branches, so listeners also refresh when the list has just been emptied.
      SolutionsAvailable?.Invoke(this, EventArgs.Empty);
    }

    // Gets the entries from the populate callback and converts them into the list of solutions.
    private void UpdateAutoCompleteSolutions()
    {
      // The list is cleared before the callback runs, so a null result leaves it empty.
      m_Solutions.Clear();
      var intellisenseEntries = m_PopulateIntellisenseListCallbackMethod();
      if (intellisenseEntries == null)
      {
        return;
      }

      // Only typed input narrows the list; any other reason shows every entry. Matching is a
      // case-insensitive substring test, e.g. "mot" matches "Motor_Speed".
      if (m_FilterReason == AutoCompletionFilterReason.UserInput && m_Filter != null)
      {
        var filterText = m_Filter.ToUpperInvariant();
        intellisenseEntries = intellisenseEntries.Where(item => item.ToUpperInvariant().Contains(filterText));
      }

      foreach (var intellisenseEntry in intellisenseEntries)
      {
        var solutionObject = (object)intellisenseEntry;
        // The decorated object becomes the Solution, while the display text stays the raw entry.
        if (m_SolutionDecoratorCallback != null)
        {
          solutionObject = m_SolutionDecoratorCallback(intellisenseEntry);
        }

        var displayData = new NamedValueAutoCompletePropertyContainer(intellisenseEntry);
        m_Solutions.Add(new NamedValueAutoCompleteSolution(displayData, false, solutionObject));
      }
    }
  }
}
