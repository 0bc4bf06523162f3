/*
 * Compares two cross-reference locations field by field and returns false at the first difference.
 * The fields are UId, NetId, LineNo, OperationId, Hidden, Name (optional) and AccessKind.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck
{
    internal static class XRefLocationCompareHelper
    {
        /// <summary>
        /// Names are compared ordinally and case-sensitively, with null treated as empty, so null
        /// and "" match; the Name comparison is skipped entirely when the flag is true.
        /// </summary>
        public static bool HaveSameContent(CrossRefLocation existingLoc, CrossRefLocation value, bool ignoreDifferencesInIIdentXRefLocationName = false)
        {
            if (existingLoc.UId != value.UId)
            {
                return false;
            }
            if (existingLoc.NetId != value.NetId)
            {
                return false;
            }
            if (existingLoc.LineNo != value.LineNo)
            {
                return false;
            }
            if (existingLoc.OperationId != value.OperationId)
            {
                return false;
            }
            if (existingLoc.Hidden != value.Hidden)
            {
                return false;
            }
            if (!ignoreDifferencesInIIdentXRefLocationName)
            {
                if (!string.Equals(existingLoc.Name ?? string.Empty, value.Name ?? string.Empty, System.StringComparison.Ordinal))
                {
                    return false;
                }
            }
            if (existingLoc.AccessKind != value.AccessKind)
            {
                return false;
            }
            return true;
        }
    }
}
