using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;

namespace Siemens.Welrator.Lang.ProDiagSv.UI.ProDiagFbEditor
{
  /// <summary>
  /// Turns GSR arguments into navigation to a search result, or into data objects for one.
  /// </summary>
  public interface IProDiagGsrNavigator
  {
    /// <summary>
    /// Tries to extract data of the GSR framework as parameters and saves them in a member variable.
    /// </summary>
    /// <param name="arguments">NameObjectCollection by the GSR</param>
    /// <param name="commandProcessor">Command processor via which the command is executed which selects the search result</param>
    /// <returns>Was the extracting process successfull</returns>
    bool TryToNavigateToProDiagSearchResultInSupervisionPropertiesGrid(NameObjectCollection arguments, ICommandProcessor commandProcessor);

    /// <summary>
    /// Tries to extract data of the GSR framework into an IProDiagGsrData parameter object.
    /// </summary>
    /// <param name="arguments">NameObjectCollection by the GSR</param>
    /// <returns>IProDiagGsrData datastructure</returns>
    IProDiagGsrData TryExtractProDiagGsrArguments(NameObjectCollection arguments);

    /// <summary>
    /// Tries to extract data of the GSR framework into an IBrowsable object which is either the related BlockInterface,
    /// the related Tagtable or one of its Tags.
    /// </summary>
    /// <param name="arguments">NameObjectCollection by the GSR</param>
    /// <returns>IBrowsable object (either BlockInterface, Tagtabe or Tag</returns>
    T GetRelatedInterfaceObjectOfSupervision<T>(NameObjectCollection arguments);
  }
}
