/*
 * Auto-fill contract for grid columns: IsResponsible tests the attribute ids, IsAutoFillAllowed
 * tests the source and target row lists, and AutoFillExecute acts on one source and target pair.
 */
namespace Siemens.Welrator.Lang.ProDiagSv.UI.AutoFillHandling
{
  using System.Collections.Generic;
  using Siemens.Automation.DomainServices;

  public interface IDomainGridObjectColumnAutoFill
  {
    void AutoFillExecute(
      IDomainGridObject sourceObject,
      IDomainGridObject targetObject,
      int repetitionCount,
      IList<string> attributeIds);

    /// <summary>
    /// insertMode and rowCountMarginGrid let the check depend on how the grid is being filled.
    /// </summary>
    bool IsAutoFillAllowed(
      IList<IDomainGridObject> sourceObjects,
      IList<IDomainGridObject> targetObjects,
      IList<string> attributeIds,
      int rowCountMarginGrid,
      bool insertMode);

    bool IsResponsible(IList<string> attributeIds);
  }
}
