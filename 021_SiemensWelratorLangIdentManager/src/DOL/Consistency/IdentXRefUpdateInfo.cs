/*
 * Pairs an ident RefId with the full set of cross-reference locations it should have after repair;
 * the list is kept by reference, not copied.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    public class IdentXRefUpdateInfo
    {
        public IdentXRefUpdateInfo(int refId, IList<CrossRefLocation> expectedXRefLocations)
        {
            RefId = refId;
            ExpectedXRefLocations = expectedXRefLocations;
        }

        public int RefId { get; set; }

        public IList<CrossRefLocation> ExpectedXRefLocations { get; private set; }
    }
}
