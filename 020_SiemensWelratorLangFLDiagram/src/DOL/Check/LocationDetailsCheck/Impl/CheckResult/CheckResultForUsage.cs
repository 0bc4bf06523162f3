/*
 * Collects the idents whose cross-reference locations must change for one check and renders them
 * as a readable report. Create runs Init, which turns each ident list element with locations to
 * change into a CheckResultForUsageElement holding its existing and expected locations.
 * GetDetailString writes an optional header for the base ident, followed by each element's
 * existing and expected XRefs, and caches the text after the first call.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CheckResult
{
  using System; 
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

  internal class CheckResultForUsage : ICheckResultForUsage, ILocationDetailsCompareResultForCUC
  {
    private string m_DetailString;
    private readonly IIdentListElement m_BaseIdent;
    /// <summary>
    /// Filled only by Init; elements keep the enumeration order of the ident list's element map.
    /// </summary>
    private readonly IList<ICheckResultForUsageElement> m_Result = new List<ICheckResultForUsageElement>(0);

    private CheckResultForUsage(IIdentListElement baseIdent)
    {
      this.m_BaseIdent = baseIdent;
    }

    public static ICheckResultForUsage Create(IIdentList identList, IIdentListElement baseIdent)
    {
      var result = new CheckResultForUsage(baseIdent);
      result.Init(identList);
      return result;
    }

    private void Init(IIdentList identList)
    {
      if (identList == null)
      {
        throw new System.ArgumentNullException(nameof(identList));
      }

      // A null or empty element map leaves the result empty, so the report holds at most the base
      // ident header.
      if ((identList.IdentListElements?.Count ?? 0) > 0)
      {
        // An element whose change list is null is skipped, because the null-conditional count is
        // null and null > 0 is false.
        foreach (var element in identList.IdentListElements.Values.Where(element => element.XRefChangeList?.CountLocationsToChange > 0))
        {
          // ToList snapshots both location sequences at this point; expected locations stay
          // nullable, and a missing one is later printed as null.
          this.m_Result.Add(
            CheckResultForUsageElement.Create(
              element?.Ident,
              element?.ExistingLocations?.ToList(),
              element?.ExpectedLocations?.ToList()));
        }
      }
    }

    private string GetNewDetailString()
    {
      StringBuilder sb = new StringBuilder();

      if (this.m_BaseIdent != null)
      {
        sb.AppendLine("  The following XRefLocation is from base IIdent '" + (this.m_BaseIdent.Ident?.Display() ?? string.Empty) + "' RefId '" + (this.m_BaseIdent.Ident?.RefId.ToString() ?? string.Empty) + "'.");
      }

      foreach (ICheckResultForUsageElement element in this.m_Result)
      {
        this.AppendToDisplayString(sb, element);
      }

      return sb.ToString();
    }

    private void AppendToDisplayString(StringBuilder sb, ICheckResultForUsageElement element)
    {
      sb.AppendLine("  The following XRefLocations are from IIdent '" + (element?.Ident?.Display() ?? string.Empty) + "' RefId '" + (element?.Ident?.RefId.ToString() ?? string.Empty) + "'.");
      sb.AppendLine("      Existing XRefs:");
      if (element.ExistingLocations != null)
      {
        foreach (var existingLocation in element.ExistingLocations)
        {
          sb.AppendLine("          " + this.GetStringFromXRef(existingLocation));
        }
      }

      sb.AppendLine("      Expected XRefs:");
      if (element.ExpectedLocations != null)
      {
        foreach (var expectedLocation in element.ExpectedLocations)
        {
          sb.AppendLine("          " + this.GetStringFromXRef(expectedLocation));
        }
      }
    }

    private string GetStringFromXRef(CrossRefLocation? xRef)
    {
      if (!xRef.HasValue) return "null";

      // A null Name is printed bare while other names are quoted, so a null name and the text null
      // stay distinct.
      return
        $"NetID: {xRef.Value.NetId}, UID: {xRef.Value.UId}, LineNo: {xRef.Value.LineNo}, OperationID: {xRef.Value.OperationId}, XRefHidden: {xRef.Value.Hidden}, AccessKind: {xRef.Value.AccessKind}, Name: {(xRef.Value.Name == null?"null":"'" + xRef.Value.Name + "'")}";
    }

    /// <summary>
    /// Only null triggers a rebuild, so the first text, even an empty one, is reused; elements
    /// added later through the list from ICheckResultForUsage.GetElementInfos do not appear in it.
    /// </summary>
    public string GetDetailString()
    {
      return this.m_DetailString ?? (this.m_DetailString = this.GetNewDetailString());
    }

    IList<ILocationDetailsCompareResultElementForCUC> ILocationDetailsCompareResultForCUC.GetElementInfos()
    {
      // Returns a fresh cast list, whereas the ICheckResultForUsage variant below hands out the
      // internal list itself.
      return this.m_Result.Cast<ILocationDetailsCompareResultElementForCUC>().ToList();
    }

    IList<ICheckResultForUsageElement> ICheckResultForUsage.GetElementInfos()
    {
      return this.m_Result;
    }
  }
}
