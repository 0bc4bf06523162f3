/*
 * Holds one ident with its existing and expected cross-reference locations and derives the
 * distinct UIds those locations touch. ConcernedUIds builds its list on first access and returns
 * that same list afterward, so later changes to the location lists are not picked up.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CheckResult
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

  internal class CheckResultForUsageElement : ICheckResultForUsageElement, ILocationDetailsCompareResultElementForCUC
  {
    private IList<int> m_ConcernedUIds;

    private CheckResultForUsageElement(IIdent ident, IList<CrossRefLocation> existingLocations, IList<CrossRefLocation?> expectedLocations)
    {
      this.Ident = ident;
      this.ExistingLocations = existingLocations;
      this.ExpectedLocations = expectedLocations;
    }

    public static ICheckResultForUsageElement Create(IIdent ident, IList<CrossRefLocation> existingLocations, IList<CrossRefLocation?> expectedLocations)
    {
      var result = new CheckResultForUsageElement(ident, existingLocations, expectedLocations);
      return result;
    }

    public IIdent Ident { get; }

    public IList<CrossRefLocation> ExistingLocations { get; }

    public IList<CrossRefLocation?> ExpectedLocations { get; }

    public IEnumerable<int> ConcernedUIds
    {
      get
      {
        // Existing UIds come first, then expected ones, each UId once in first-seen order, with
        // null expected entries skipped; for existing UIds 5, 7, 5 and expected 7, null, 9 the
        // result is 5, 7, 9.
        if (this.m_ConcernedUIds == null)
        {
          this.m_ConcernedUIds = new List<int>();

          if (this.ExistingLocations != null)
          {
            foreach (var existingLoc in this.ExistingLocations.Select(a => a.UId))
            {
              // List.Contains scans linearly, so the cost grows with the square of the number of
              // locations.
              if (!this.m_ConcernedUIds.Contains(existingLoc))
              {
                this.m_ConcernedUIds.Add(existingLoc);
              }
            }
          }

          if (this.ExpectedLocations != null)
          {
            foreach (var existingLoc in this.ExpectedLocations.Where(a => a.HasValue).Select(a => a.Value).Select(a => a.UId))
            {
              if (!this.m_ConcernedUIds.Contains(existingLoc))
              {
                this.m_ConcernedUIds.Add(existingLoc);
              }
            }
          }
        }

        return this.m_ConcernedUIds;
      }
    }
  }
}
