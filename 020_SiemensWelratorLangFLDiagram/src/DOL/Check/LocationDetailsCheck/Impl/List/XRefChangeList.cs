namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.List
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <inheritdoc />
    internal class XRefChangeList : IXRefChangeList
    {
        private IIdent m_Ident;
        private IList<CrossRefLocation> m_ExpectedLocations;
        private IList<CrossRefLocation> m_ExistingLocations;

        private IList<CrossRefLocation> m_LocationsOkay;
        private IList<CrossRefLocation> m_LocationsToDelete;
        private IList<CrossRefLocation> m_LocationsToAdd;
        private IList<CrossRefLocation> m_LocationsToUpdate;

        private XRefChangeList(
            IIdent ident,
            IList<CrossRefLocation?> expectedLocations,
            IList<CrossRefLocation> existingLocations)
        {
            m_Ident = ident ?? throw new System.ArgumentNullException(nameof(ident));
            // Null entries are dropped and a null list becomes empty, so Init only sees concrete
            // locations.
            m_ExpectedLocations = expectedLocations?.Where(a => a.HasValue).Select(a => a.Value).ToList()
                                  ?? new List<CrossRefLocation>(0);
            m_ExistingLocations = existingLocations ?? new List<CrossRefLocation>(0);

            Init();
        }

        public static IXRefChangeList Create(
            IIdent ident,
            IList<CrossRefLocation?> expectedLocations,
            IList<CrossRefLocation> existingLocations)
        {
            return new XRefChangeList(ident, expectedLocations, existingLocations);
        }

        /// <summary>Gets the list containing the xref locations of the ident that are already correct</summary>
        public IList<CrossRefLocation> LocationsOkay => m_LocationsOkay;

        /// <summary>Gets the list containing the xref locations of the ident that need to be deleted</summary>
        public IList<CrossRefLocation> LocationsToDelete => m_LocationsToDelete;

        /// <summary>Gets the list containing the new xref locations of the ident that need to be added</summary>
        public IList<CrossRefLocation> LocationsToAdd => m_LocationsToAdd;

        /// <summary>Gets the list containing the existing xref locations of the ident that need to be updated</summary>
        public IList<CrossRefLocation> LocationsToUpdate => m_LocationsToUpdate;

        /// <summary>Gets the sum of the count of the xref locations that need to be changed</summary>
        public int CountLocationsToChange => (m_LocationsToDelete?.Count ?? 0) + (m_LocationsToAdd?.Count ?? 0)
                                             + (m_LocationsToUpdate?.Count ?? 0);

        /// <summary>
        /// Sorts every location into exactly one bucket: okay, update, add or delete. Buckets stay
        /// null until first used, so callers must treat null as empty.
        /// </summary>
        private void Init()
        {
            m_LocationsOkay = null;
            m_LocationsToAdd = null;
            m_LocationsToDelete = null;
            m_LocationsToUpdate = null;

            // Working copies; items are removed from these as they are matched, leaving the
            // constructor lists untouched.
            IList<CrossRefLocation> expectedLocations = m_ExpectedLocations.ToList();
            IList<CrossRefLocation> existingLocations = m_ExistingLocations.ToList();

            // check if lists contain expectedLocations that is equal to existingLocations (ignoring UId for dynamic idents in FC/SFC)
            foreach (CrossRefLocation expectedLocation in expectedLocations.ToList())
            {
                CrossRefLocation? sameXRefLocation = null;

                foreach (CrossRefLocation existingLocation in existingLocations)
                {
                    // Only the first matching existing location is taken, so two equal expected
                    // locations consume two separate existing ones.
                    if (XRefLocationCompareHelper.HaveSameContent(expectedLocation, existingLocation, false))
                    {
                        sameXRefLocation = existingLocation;
                        break;
                    }
                }

                // if a matching location is found already then xref is okay and both lists will not be considered in further processing
                if (sameXRefLocation.HasValue)
                {
                    // Removing the matched existing location here keeps it from being reused by
                    // the update pass below.
                    expectedLocations.Remove(expectedLocation);
                    existingLocations.Remove(sameXRefLocation.Value);

                    if (m_LocationsOkay == null)
                    {
                        m_LocationsOkay = new List<CrossRefLocation>();
                    }

                    m_LocationsOkay.Add(expectedLocation);
                }
            }

            // check if all missing locations must be added or updated
            foreach (CrossRefLocation expectedLocation in expectedLocations.ToList())
            {
                int netId = expectedLocation.NetId;
                int uId = expectedLocation.UId;

                CrossRefLocation? sameXrefLocationSeparateUId = null;

                foreach (CrossRefLocation existingLocation in existingLocations)
                {
                    // search for wrong location in the same network and with same uid
                    // must be in a separate loop to ensure that all idents are okay and nothing must be changed
                    if (existingLocation.NetId == netId && existingLocation.UId == uId)
                    {
                        sameXrefLocationSeparateUId = existingLocation;
                    }
                }

                // if location with same NetId and UId exists -> in update list otherwise in add list
                if (sameXrefLocationSeparateUId.HasValue)
                {
                    if (m_LocationsToUpdate == null)
                    {
                        m_LocationsToUpdate = new List<CrossRefLocation>();
                    }

                    m_LocationsToUpdate.Add(expectedLocation);
                    // The replaced existing location is consumed; it must not also end up in the
                    // delete list.
                    existingLocations.Remove(sameXrefLocationSeparateUId.Value);
                }
                else
                {
                    if (m_LocationsToAdd == null)
                    {
                        m_LocationsToAdd = new List<CrossRefLocation>();
                    }

                    m_LocationsToAdd.Add(expectedLocation);
                }

                expectedLocations.Remove(expectedLocation);
            }

            // check if some idents must be deleted because an xref location for expectedLocation does not exist
            foreach (CrossRefLocation existingLocation in existingLocations.ToList())
            {
                if (m_LocationsToDelete == null)
                {
                    m_LocationsToDelete = new List<CrossRefLocation>();
                }

                m_LocationsToDelete.Add(existingLocation);
                existingLocations.Remove(existingLocation);
            }

            // Every item should be consumed by now; leftovers mean the passes above are
            // inconsistent.
            if (existingLocations.Count > 0 || expectedLocations.Count > 0)
            {
                throw new System.InvalidOperationException(
                    @"Mapping the XRefLocations to the change lists did not succeed.");
            }
        }
    }
}
