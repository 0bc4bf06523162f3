using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  /// <summary>
  /// Parameters taken from a GSR search result. Selection, index and property values only matter
  /// when IsValid is true. Which of them apply depends on the result type: a boolean attribute uses
  /// ChangedProperty, an integer attribute uses SelectionStartPosition and SelectionLength, and an
  /// array uses ArrayIndex.
  /// </summary>
  public interface IProDiagGsrData
  {
    /// <summary>
    /// Returns the supervision number of the intended search result type for the GSR supervision.
    /// </summary>
    int SupervisionNumber { get; }

    /// <summary>
    /// Returns which supervision view type to use for navigation when the selection is set. No Setter, the given GSR information will be evaluated.
    /// </summary>
    ProDiagLocationView ProDiagLocationView { get; }

    /// <summary>
    /// If the result type was an boolean attribute, this param contains the name of the attribute that should get selected when the selection is set.
    /// Note: Currently only numbers are supported as property names by der GSR mechanism
    /// </summary>
    string ChangedProperty { get; }

    /// <summary>
    /// If the result type was an integer attribute, this param contains the startPosition the integer interface should get selected when the selection is set. 
    /// </summary>
    int SelectionStartPosition { get; }

    /// <summary>
    /// If the result type was an integer attribute, this param contains the length of the selated integer interface.
    /// </summary>
    int SelectionLength { get; }

    /// <summary>
    /// If the result type was an array attribute this param contains the index of the search result in this array.
    /// </summary>
    int ArrayIndex { get; }

    /// <summary>
    /// Determines whether the extracted arguments are a valid proDiag result.
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// Contains the corrolating search result (e.g. a static supervision for StaticSupervisionNumber)
    /// </summary>
    IBrowsable GsrBrowsable { get; }
  }
}
