/*
 * Holds the outcome of a location details check: how many locations were checked and how many
 * exist, plus the error results keyed by UId and by ident. Create is the only caller of the
 * constructor, and the values are not changed afterward. The explicit IResultContainerForCUC
 * properties expose the same two lists under other element interfaces by casting each entry.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CheckResult
{
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;

  internal class CheckResultContainer : ICheckResultContainer,
                                        IResultContainerForCUC
  {
    /// <summary>
    /// The lists are kept as passed in, so later changes by the caller show through both views.
    /// </summary>
    private CheckResultContainer(int countCheckedLocations, int countExistingLocations, IList<ICheckResultForUsage> locationsWithErrors, IList<ICheckResultForUsageElement> identsWithErrors)
    {
      this.CountCheckedLocations = countCheckedLocations;
      this.CountExistingLocations = countExistingLocations;
      this.LocationsWithErrorsUIdBased = locationsWithErrors;
      this.LocationsWithErrorsIdentBased = identsWithErrors;
    }

    public static ICheckResultContainer Create(int countCheckedLocations, int countExistingLocations, IList<ICheckResultForUsage> locationsWithErrors, IList<ICheckResultForUsageElement> identsWithErrors)
    {
      var result = new CheckResultContainer(countCheckedLocations, countExistingLocations, locationsWithErrors, identsWithErrors);
      return result;
    }

    public int CountCheckedLocations { get; private set; }

    public int CountExistingLocations { get; private set; }

    public IList<ICheckResultForUsage> LocationsWithErrorsUIdBased { get; private set; }

    public IList<ICheckResultForUsageElement> LocationsWithErrorsIdentBased { get; private set; }

    IList<ILocationDetailsCompareResultForCUC> IResultContainerForCUC.LocationsWithErrorsUIdBased
    {
      get
      {
        // Builds a new list on every read; an entry that does not implement the target interface
        // makes the cast throw InvalidCastException here, and a null list makes Cast throw
        // ArgumentNullException.
        var result = this.LocationsWithErrorsUIdBased.Cast<ILocationDetailsCompareResultForCUC>().ToList();
        return result;
      }
    }

    IList<ILocationDetailsCompareResultElementForCUC> IResultContainerForCUC.LocationsWithErrorsIdentBased
    {
      get
      {
        var result = this.LocationsWithErrorsIdentBased.Cast<ILocationDetailsCompareResultElementForCUC>().ToList();
        return result;
      }
    }
  }
}
