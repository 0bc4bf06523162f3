namespace Siemens.Welrator.Lang.ProDiagSv.UI.AutoFillHandling
{
  using System.Collections.Generic;
  using Siemens.Automation.DomainServices;

  /// <summary>
  /// The auto-fill used when no supervision auto-fill is injected: it is responsible for no column,
  /// allows no fill and fills nothing, so the grid's own auto-fill goes on unchanged.
  /// </summary>
  internal class ProDiagDomainGridObjectColumnAutoFillDefault : IDomainGridObjectColumnAutoFill
  {
    public void AutoFillExecute(IDomainGridObject sourceObject, IDomainGridObject targetObject, int repetitionCount, IList<string> attributeIds)
    {
    }

    public bool IsAutoFillAllowed(IList<IDomainGridObject> sourceObjects, IList<IDomainGridObject> targetObjects, IList<string> attributeIds, int rowCountMarginGrid, bool insertMode)
    {
      return false;
    }

    public bool IsResponsible(IList<string> attributeIds)
    {
      return false;
    }
  }
}
