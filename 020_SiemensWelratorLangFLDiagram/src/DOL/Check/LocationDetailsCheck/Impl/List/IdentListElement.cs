/*
 * Holds one ident together with the cross-reference locations it should have. It derives from the
 * ident its current locations within one compile unit, and the change list that would turn those
 * locations into the expected ones. Existing locations and the change list are computed anew on
 * each read rather than stored, so they follow any change made to the ident's locations, for
 * example by the repair step between two reads.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.List
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <inheritdoc />
    internal class IdentListElement : IIdentListElement
    {
        private readonly int m_CompileUnitRefId;
        /// <summary>
        /// Zero means no UId filter; any other value restricts the existing locations to that UId.
        /// </summary>
        private readonly int m_UId;

        private IdentListElement(IIdent ident, int compileUnitRefId, int uId)
        {
            m_CompileUnitRefId = compileUnitRefId;
            m_UId = uId;

            Ident = ident ?? throw new System.ArgumentNullException(nameof(ident));
        }

        public static IIdentListElement Create(IIdent ident, int compileUnitRefId, int uId)
        {
            return new IdentListElement(ident, compileUnitRefId, uId);
        }

        public IIdent Ident { get; }

        public IList<CrossRefLocation?> ExpectedLocations { get; set; } = new List<CrossRefLocation?>();

        /// <summary>Returns a list of all changes that are necessary to fix the xref locations of this ident</summary>
        public IXRefChangeList XRefChangeList => List.XRefChangeList.Create(Ident, ExpectedLocations, ExistingLocations);

        /// <summary>Returns a list of all xref locations of the ident</summary>
        public IList<CrossRefLocation> ExistingLocations
        {
            get
            {
                if (Ident == null)
                {
                    return new CrossRefLocation[0];
                }

                int compileUnitRefId = m_CompileUnitRefId;
                // With compileUnitRefId 5 and m_UId 0, every location in net 5 is returned; with
                // m_UId 3, only the net 5 locations whose UId is 3 are returned.
                return (m_UId == 0)
                           ? Ident.Locations.Where(a => a.NetId == compileUnitRefId).ToList()
                           : Ident.Locations.Where(a => a.NetId == compileUnitRefId && a.UId == m_UId).ToList();
            }
        }

        public void AddExpectedLocation(CrossRefLocation? expectedXRef)
        {
            // Skips nulls and values already in the list under default equality, so each expected
            // location is held once.
            if (expectedXRef.HasValue && !ExpectedLocations.Contains(expectedXRef))
            {
                ExpectedLocations.Add(expectedXRef);
            }
        }

        public void AddExpectedLocation(IEnumerable<CrossRefLocation?> expectedXRefs)
        {
            // A null sequence is ignored; each item goes through the single-value overload and is
            // filtered the same way.
            if (expectedXRefs != null)
            {
                foreach (CrossRefLocation? expectedXRef in expectedXRefs)
                {
                    AddExpectedLocation(expectedXRef);
                }
            }
        }
    }
}
