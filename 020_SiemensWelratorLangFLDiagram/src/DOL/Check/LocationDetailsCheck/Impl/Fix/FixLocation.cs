/*
 * Repairs the cross-reference locations of the idents in an ident list so that they match the
 * locations each ident is expected to have. UpdateLocation walks the list's elements and gets a
 * change list for each one, built from its expected and existing locations. It then applies that
 * list's updates, additions and deletions to the ident. For the root ident given to Create, a
 * failed plain repair is followed by a remove-and-readd sequence that goes through a temporary
 * location. The result is true only if every element that has both an ident and a change list ends
 * with success.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Fix
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <inheritdoc />
    internal class FixLocation : IFixLocation
    {
        /// <summary>
        /// The root ident; only this ident is eligible for the fallback repair in
        /// TryDifferentRepairStrategyForRootidents.
        /// </summary>
        private readonly IIdent m_Ident;
        private readonly IIdentList m_IdentList;

        private FixLocation(IIdent ident, IIdentList identList)
        {
            m_Ident = ident ?? throw new System.ArgumentNullException(nameof(ident));
            m_IdentList = identList ?? throw new System.ArgumentNullException(nameof(identList));
        }

        /// <summary>Gets the new root ident of the UDT </summary>
        private IIdent Ident => m_Ident;

        /// <summary>
        /// Gets the count of all idents in the dependency nodes tree.
        /// </summary>
        private int IdentsCount => m_IdentList.IdentListElements.Count;

        /// <summary>
        /// Gets the list of all IdentListElements
        /// </summary>
        private IEnumerable<IIdentListElement> IdentListElements => m_IdentList.IdentListElements.Values;

        public static IFixLocation Create(IIdent ident, IIdentList identList)
        {
            return new FixLocation(ident, identList);
        }

        public bool UpdateLocation()
        {
            // Starts true, so an empty list, or one whose elements all lack an ident or a change
            // list, reports success; each processed element can only clear it.
            bool anyFixIsMissing = true;
            if (IdentsCount > 0)
            {
                // go through all identListElements to update the xrefs
                foreach (IIdentListElement element in IdentListElements)
                {
                    // Elements with a null ident or a null change list are skipped and do not
                    // affect the result.
                    IIdent currentIdent = element?.Ident;
                    // Reading XRefChangeList builds a new change list from the ident's current
                    // locations, so it reflects the state before any change is made for this
                    // element.
                    IXRefChangeList changeList = element?.XRefChangeList;
                    if (currentIdent != null && changeList != null)
                    {
                        bool successForCurrentElement = ApplyChangeListToIdent(currentIdent, changeList);

                        // Runs after the plain apply, so the fallback acts only when that apply
                        // reported failure.
                        successForCurrentElement =
                            TryDifferentRepairStrategyForRootidents(element, currentIdent, successForCurrentElement);

                        anyFixIsMissing &= successForCurrentElement;
                    }
                }
            }

            return anyFixIsMissing;
        }

        /// <summary>
        /// Remove the xref to a root ident before being able to add the new one.
        /// There is something wrong if the delete/readd sequence isn't performed.
        /// No idea why -> for now use that workaround
        /// </summary>
        private bool TryDifferentRepairStrategyForRootidents(
            IIdentListElement element,
            IIdent currentIdent,
            bool successForCurrentElement)
        {
            // The fallback applies only to the root ident with exactly one expected location, and
            // it reads the first existing location of that ident in the compile unit.
            if (!successForCurrentElement && currentIdent == Ident && element.ExpectedLocations.Count == 1)
            {
                CrossRefLocation existingLocation = element.ExistingLocations[0];
                int netId = existingLocation.NetId;

                // The temporary location is added before the old one is deleted, and the expected
                // one is added before the temporary one is deleted, so the ident holds a location
                // in network netId at every step of the swap.
                CrossRefLocation temporaryXRefLocation = GetTemporaryXRefLocation(currentIdent, netId);
                currentIdent.AddLocation(temporaryXRefLocation);
                currentIdent.DeleteLocation(netId, existingLocation.UId);

                // add location and delete temporaryComment again
                currentIdent.AddLocation(element.ExpectedLocations[0].Value);
                currentIdent.DeleteLocation(temporaryXRefLocation.NetId, temporaryXRefLocation.UId);

                // XRefChangeList is rebuilt on this read, so success here means no update,
                // addition or deletion is left after the swap.
                successForCurrentElement = element.XRefChangeList.CountLocationsToChange == 0;
            }

            return successForCurrentElement;
        }

        /// <summary>
        /// Applies updates, then additions, then deletions; only the UpdateLocation results feed
        /// the returned flag, so additions and deletions never turn it false.
        /// </summary>
        private static bool ApplyChangeListToIdent(IIdent currentIdent, IXRefChangeList changeList)
        {
            bool anyFixMissing = true;

            // update all locations that have same NetId and UId but wrong location
            if ((changeList.LocationsToUpdate?.Count ?? 0) > 0)
            {
                foreach (CrossRefLocation location in changeList.LocationsToUpdate)
                {
                    anyFixMissing &= currentIdent.UpdateLocation(location);
                }
            }

            if ((changeList.LocationsToAdd?.Count ?? 0) > 0)
            {
                foreach (CrossRefLocation location in changeList.LocationsToAdd)
                {
                    currentIdent.AddLocation(location);
                }
            }

            if ((changeList.LocationsToDelete?.Count ?? 0) > 0)
            {
                foreach (CrossRefLocation location in changeList.LocationsToDelete)
                {
                    currentIdent.DeleteLocation(location.NetId, location.UId);
                }
            }

            return anyFixMissing;
        }

        private static CrossRefLocation GetTemporaryXRefLocation(IIdent currentIdent, int netId)
        {
            int temp = GetUIdNotUsedInXRefLocationForNetwork(currentIdent, netId);

            return new CrossRefLocation {UId = temp, NetId = netId};
        }

        /// <summary>
        /// Collects the distinct UIds already used in network netId and returns the first value
        /// from 21 upward that is not among them; for example, used UIds {21, 22, 30} give 23.
        /// </summary>
        private static int GetUIdNotUsedInXRefLocationForNetwork(IIdent currentIdent, int netId)
        {
            IList<int> uIds = new List<int>();
            foreach (int uId in currentIdent.Locations.Where(a => a.NetId == netId).Select(a => a.UId))
            {
                if (!uIds.Contains(uId))
                {
                    uIds.Add(uId);
                }
            }

            // 21 seems to be an unused uId for network
            int temp = 21;
            while (uIds.Contains(temp))
            {
                temp++;
            }

            return temp;
        }
    }
}
