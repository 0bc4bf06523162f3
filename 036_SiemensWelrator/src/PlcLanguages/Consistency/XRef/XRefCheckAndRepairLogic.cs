using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    /// <summary>
    /// Execute check and repair for cross reference locations.
    /// </summary>
    public sealed class XRefCheckAndRepairLogic
    {
        private readonly XRefCheckAndRepairLogger m_Logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Logger for check and repair messages</param>
        /// <param name="workingContext">working context to load the CheckConsistency of the IdentManager</param>
        public XRefCheckAndRepairLogic(XRefCheckAndRepairLogger logger, IWorkingContext workingContext)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            this.m_Logger = logger;
        }

        /// <summary>
        /// Check the xrefs of an objects in the project.
        /// </summary>
        /// <param name="checkObject">The object that shall be checked.</param>
        /// <param name="repair">Try to solve errors, if repair == true.</param>
        /// <returns>True when all checks passed successful.</returns>
        public bool ExecuteCheckAndRepair(IXRefCheckObject checkObject, bool repair)
        {
            bool success = true;
            var xRefOwnerNetIdMap = new Dictionary<int, List<IXRefOwner>>();

            IIdentManager identManager = checkObject.GetIdentManager();
            // A check object without an ident manager has nothing to compare, so it counts as
            // passed.
            if (identManager == null)
            {
                return true;
            }

            using (identManager.Register(IdentManagerRegisterMode.Silent))
            {
                IIMCheckConsistencyLogic imCheckConsistencyLogic = ((IIMCheckConsistencyLogicFactory)identManager.WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.IMCheckConsistencyLogicFactory"))
                                                                                                              .CreateIMCheckConsistencyLogic(m_Logger.BaseLogger, identManager);

                // Ident-manager-side location repair runs first, so the owner checks below see its
                // result.
                success &= imCheckConsistencyLogic.CheckAndRepairXRefLocations(repair);

                foreach (IXRefOwner owner in checkObject.GetXRefOwners())
                {
                    // All owners, proxies included, are recorded by NetId so that their networks
                    // count as existing in the ownerless check.
                    if (!xRefOwnerNetIdMap.ContainsKey(owner.NetId))
                    {
                        xRefOwnerNetIdMap.Add(owner.NetId, new List<IXRefOwner> { owner });
                    }
                    else
                    {
                        xRefOwnerNetIdMap[owner.NetId].Add(owner);
                    }

                    // Proxies only mark a network as present and are not compared themselves.
                    if (!(owner is XRefOwnerProxy))
                    {
                        // Check and repair xrefs
                        success &= this.ExecuteXRefOwnerChecks(owner, repair, identManager);
                    }
                }

                // Check and repair obsolete xrefs
                success &= this.ExecuteCheckForOwnerlessXRefs(xRefOwnerNetIdMap, repair, identManager);
            }
            return success;
        }

        /// <summary>
        /// Execute check and repair for cross reference locations of ident manager and xref owner.
        /// </summary>
        /// <param name="xRefOwner">The xref owner for the check</param>
        /// <param name="repair">Decides, if found inconsistencies are directly repaired or not.</param>
        /// <param name="identManager">The Ident Manager.</param>
        /// <returns>True on success, otherwise false</returns>
        private bool ExecuteXRefOwnerChecks(IXRefOwner xRefOwner, bool repair, IIdentManager identManager)
        {
            bool success;

            IDictionary<int, IList<CrossRefLocation>> xRefLocationsOfOwner = GetXRefLocationsFromOwner(xRefOwner, identManager, out success);
            // Return on failure before comparing, since the owner data referenced missing or
            // temporary idents.
            if (!success)
            {
                return false;
            }

            IList<IIdent> identsOfNetwork = this.GetListOfIdentsOfNetwork(identManager, xRefOwner.NetId, repair);
            IList<int> checkedIdents = new List<int>();
            XRefCheckResult checkResult = new XRefCheckResult();

            foreach (IIdent ident in identsOfNetwork)
            {
                IList<CrossRefLocation> xRefLocationsOfIdent = GetIdentXRefLocationsForOwner(ident, xRefOwner);
                IList<CrossRefLocation> identXRefLocationsForOwner;
                xRefLocationsOfOwner.TryGetValue(ident.RefId, out identXRefLocationsForOwner);

                // Only idents that have locations on either side are compared and recorded as
                // checked.
                if ((xRefLocationsOfIdent != null && xRefLocationsOfIdent.Count != 0) || (identXRefLocationsForOwner != null && identXRefLocationsForOwner.Count != 0))
                {
                    checkedIdents.Add(ident.RefId);
                    CheckXRefsIdentManagerAgainstOwner(ident, identXRefLocationsForOwner, xRefLocationsOfIdent, checkResult);
                }
            }

            success &= this.CheckXRefsOwnerAgainstIdentManager(identManager, xRefLocationsOfOwner, checkedIdents, checkResult);

            success &= this.LogOrRepairInconsistencies(xRefOwner, checkResult, repair);
            return success;
        }

        private void CheckXRefsIdentManagerAgainstOwner(IIdent ident, IList<CrossRefLocation> xRefLocationsOfOwner, IList<CrossRefLocation> identXRefLocationsForOwner, XRefCheckResult checkResult)
        {
            // Merge walk over two lists sorted by UId with ComparisonForIIdentXRefLocations; if
            // either is unsorted, matching locations are reported as missing on one side and
            // surplus on the other. Note the parameter names are swapped relative to the caller:
            // the first list comes from the owner, the second from the ident.
            int i = 0, j = 0;
            while (true)
            {
                CrossRefLocation? xRefLocationOfIdent = ((xRefLocationsOfOwner != null && xRefLocationsOfOwner.Count > i) ? xRefLocationsOfOwner[i] : (CrossRefLocation?)null);
                CrossRefLocation? xRefLocationOfOwner = ((identXRefLocationsForOwner != null && identXRefLocationsForOwner.Count > j) ? identXRefLocationsForOwner[j] : (CrossRefLocation?)null);

                if (!xRefLocationOfIdent.HasValue && !xRefLocationOfOwner.HasValue)
                {
                    break;
                }

                // The owner has no more entries but the ident still holds one, so the ident's
                // location has no counterpart at the owner and is queued for deletion.
                if (!xRefLocationOfIdent.HasValue)
                {
                    checkResult.AddXRefToDelete(ident, xRefLocationOfOwner.Value);
                    j++;
                    continue;
                }

                // The ident list is exhausted while the owner still reports a location, so it is
                // queued as missing at the ident.
                if (!xRefLocationOfOwner.HasValue)
                {
                    checkResult.AddXRefToAdd(ident, xRefLocationOfIdent.Value);
                    i++;
                    continue;
                }

                // Only UId is compared, so two locations with equal UId count as a match even if
                // other fields differ.
                int comp = ComparisonForIIdentXRefLocations(xRefLocationOfIdent.Value, xRefLocationOfOwner.Value);
                if (0 < comp)
                {
                    checkResult.AddXRefToDelete(ident, xRefLocationOfOwner.Value);
                    j++;
                    continue;
                }

                if (0 > comp)
                {
                    checkResult.AddXRefToAdd(ident, xRefLocationOfIdent.Value);
                    i++;
                    continue;
                }

                // Equal UId on both sides means the location is consistent; advance both cursors.
                i++;
                j++;
            }
        }

        /// <summary>
        /// Checks the xref locations of the owner
        /// Each Xref that is known by the owner but not checked before is identified as new
        /// and will be added for repair.
        /// </summary>
        /// <param name="identManager">The Ident Manager</param>
        /// <param name="knownXRefLocations">The xref locations of the owner</param>
        /// <param name="checkedIdents">A list of all checked idents</param>
        /// <param name="checkResult">contains all found inconsistency for the owner</param>
        /// <returns>True, if the operation was successfull, otherwise false</returns>
        private bool CheckXRefsOwnerAgainstIdentManager(IIdentManager identManager, IDictionary<int, IList<CrossRefLocation>> knownXRefLocations, IList<int> checkedIdents, XRefCheckResult checkResult)
        {
            bool success = true;

            // An owner key that is missing from checkedIdents means the owner references an ident
            // that is not in the network's ident list.
            if (knownXRefLocations.Keys.Any(key => !checkedIdents.Contains(key)))
            {
                foreach (KeyValuePair<int, IList<CrossRefLocation>> kvp in knownXRefLocations)
                {
                    if (!checkedIdents.Contains(kvp.Key))
                    {
                        foreach (CrossRefLocation xRefLocation in kvp.Value)
                        {
                            // All locations of such an ident are treated as missing at the ident,
                            // which also blocks repair for this owner through
                            // CanRepairBePerformed.
                            checkResult.AddXRefToAdd(identManager.Get(kvp.Key), xRefLocation);
                        }
                        success = false;
                    }
                }
            }

            return success;
        }

        private bool LogOrRepairInconsistencies(IXRefOwner xRefOwner, XRefCheckResult checkResult, bool repair)
        {
            bool success = true;

            // Deletions are only performed when nothing is missing at the ident; otherwise the
            // whole owner falls back to logging only.
            if (repair && !CanRepairBePerformed(checkResult))
            {
                // no repair possible because we try to repair variables in FBs
                // these variables does not exist in the DB 
                // now flag is changed to false and checks are done without repair.
                repair = false;
            }

            // Missing locations are never added back, even in repair mode; they are only logged
            // and always make the result false.
            foreach (KeyValuePair<IIdent, IList<CrossRefLocation>> item in checkResult.XRefsToAdd)
            {
                foreach (CrossRefLocation loc in item.Value)
                {
                    string identTypeId = ((IIdentInternal)item.Key).GetType().Name;
                    m_Logger.LogCheckError_XRefDoesNotExistAtIdent(xRefOwner.XRefOwnerId, item.Key.RefId, loc, identTypeId);
                    success = false;
                }
            }

            foreach (KeyValuePair<IIdent, IList<CrossRefLocation>> item in checkResult.XRefsToDelete)
            {
                foreach (CrossRefLocation loc in item.Value)
                {
                    IIdentInternal identInternal = (IIdentInternal)item.Key;
                    string identTypeId = identInternal.GetType().Name;

                    if (repair)
                    {
                        //the ident might have been deleted in the previous repair step
                        if (!identInternal.IsDeleted)
                        {
                            identInternal.DeleteLocation(loc);
                            m_Logger.LogRepairSuccess_XRefAtIdentDoesNotExistAtOwner(xRefOwner.XRefOwnerId, item.Key.RefId, loc, identTypeId);
                        }
                    }
                    else
                    {
                        // Locations with UId 5 are not reported as errors in check mode; in repair
                        // mode they are deleted like any other.
                        if (loc.UId != 5) // special check for return xrefs
                        {
                            m_Logger.LogCheckError_XRefAtIdentDoesNotExistAtOwner(xRefOwner.XRefOwnerId, item.Key.RefId, loc, identTypeId);
                            success = false;
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Execute a check for obsolete xref locations.
        /// </summary>
        /// <param name="xRefOwnerNetIds">The netIds of xRefOwners</param>
        /// <param name="repair">If there is an error, the xref should be repaired.</param>
        /// <param name="identManager">The identManager of the Project</param>
        /// <returns>True if the check was executed, otherwise false</returns>
        private bool ExecuteCheckForOwnerlessXRefs(Dictionary<int, List<IXRefOwner>> xRefOwnerNetIds, bool repair, IIdentManager identManager)
        {
            bool success = true;
            foreach (IIdent ident in identManager.GetIdentsByType(typeof(IIdent), true))
            {
                // The locations are copied first because DeleteLocation below changes
                // ident.Locations while it is being walked.
                List<CrossRefLocation> locations = ident.Locations.ToList();
                foreach (CrossRefLocation crossRefLocation in locations)
                {
                    // A location with NetId -1 and UId 8 together is skipped; any other location
                    // whose NetId has no owner is ownerless.
                    if (crossRefLocation.NetId != -1 || crossRefLocation.UId != 8)
                    {
                        if (!xRefOwnerNetIds.ContainsKey(crossRefLocation.NetId))
                        {
                            string identTypeId = ident.GetType().Name;

                            if (repair)
                            {
                                ident.DeleteLocation(crossRefLocation.NetId, crossRefLocation.UId);

                                this.m_Logger.LogRepairSuccess_XRefHasNoRelatedOwner(ident.RefId, crossRefLocation, identTypeId);
                            }
                            else
                            {
                                this.m_Logger.LogCheckError_XRefHasNoRelatedOwner(ident.RefId, crossRefLocation, identTypeId);
                                success = false;
                            }
                        }
                    }
                }
            }
            return success;
        }

        private static bool CanRepairBePerformed(XRefCheckResult result)
        {
            return result.XRefsToAdd.Count == 0; // because variable xrefs do not exist in DBs
        }

        /// <summary>
        /// Extracts the IIdent to CrossRefLocations from a xRefOwner.
        /// </summary>
        /// <param name="xRefOwner">The xRefOwner that provides the ReferenceTable of IIdent -> CrossRefLocations</param>
        /// <param name="identManager">The IIdentManager of the project</param>
        /// <param name="success">Decides, if an error was recorded during execution.</param>
        /// <returns>A dictionary of identRefId to a list of CrossRefLocations</returns>
        private IDictionary<int, IList<CrossRefLocation>> GetXRefLocationsFromOwner(IXRefOwner xRefOwner, IIdentManager identManager, out bool success)
        {
            success = true;
            // use the possibly expensive GetXRefLocations function of the xRefOwner only once
            IDictionary<int, IList<CrossRefLocation>> xRefLocationsOfOwnerDirectly = xRefOwner.GetXRefLocations();
            PEDictionary<int, ICollection<CrossRefLocation>> xRefLocationsOfOwner = new PEDictionary<int, ICollection<CrossRefLocation>>(xRefLocationsOfOwnerDirectly.Count);
            foreach (KeyValuePair<int, IList<CrossRefLocation>> ownerLocationsPerBlock in xRefLocationsOfOwnerDirectly)
            {
                // A hash set drops duplicate locations the owner reports for the same ident.
                PEHashSet<CrossRefLocation> location = new PEHashSet<CrossRefLocation>(ownerLocationsPerBlock.Value.Count);
                foreach (CrossRefLocation locationPerBlock in ownerLocationsPerBlock.Value)
                {
                    location.Add(locationPerBlock);
                }
                xRefLocationsOfOwner.Add(ownerLocationsPerBlock.Key, location);
            }
            xRefLocationsOfOwnerDirectly = null;

            // Iterate over all referenced idents of the owner
            foreach (int identRefId in xRefLocationsOfOwner.Keys.ToList())
            {
                IIdentInternal ident = identManager.Get(identRefId) as IIdentInternal;

                if (ident == null)
                {
                    m_Logger.LogCheckError_IdentDoesNotExist(xRefOwner.XRefOwnerId, identRefId);
                    success = false;
                    continue;
                }

                if (IdentManagerStaticHelper.IsTemporaryIdent(ident))
                {
                    m_Logger.LogCheckError_ExpectedXRefsAtTemporaryIdent(xRefOwner.XRefOwnerId, xRefOwner.NetId);
                    success = false;
                    continue;
                }

                // Dependent idents inherit this ident's locations, so the ident manager is
                // expected to hold the same locations at them too.
                GetXRefsForDependentIdents(ident, xRefLocationsOfOwner);
            }

            //convert the whole dictionary to a new dictionary with all SymbolicLocation-List sorted by UId
            IDictionary<int, IList<CrossRefLocation>> xRefLocations = new PEDictionary<int, IList<CrossRefLocation>>(xRefLocationsOfOwner.Count);
            foreach (KeyValuePair<int, ICollection<CrossRefLocation>> ownerLocationsPerBlock in xRefLocationsOfOwner)
            {
                // The merge walk in CheckXRefsIdentManagerAgainstOwner needs both lists sorted by
                // UId.
                List<CrossRefLocation> locationList = new List<CrossRefLocation>(ownerLocationsPerBlock.Value);
                locationList.Sort(ComparisonForIIdentXRefLocations);
                xRefLocations.Add(ownerLocationsPerBlock.Key, locationList);
            }
            return xRefLocations;
        }

        private static void GetXRefsForDependentIdents(IIdentInternal ident, IDictionary<int, ICollection<CrossRefLocation>> xRefLocations)
        {
            IEnumerable<IIdent> dependentIdents = ident.GetXRefRelevantDependentIdents();
            if (dependentIdents.IsNullOrEmpty())
            {
                return;
            }

            foreach (IIdentInternal dependentIdent in dependentIdents)
            {
                ICollection<CrossRefLocation> dependentLocations;
                if (!xRefLocations.TryGetValue(dependentIdent.RefId, out dependentLocations))
                {
                    dependentLocations = new PEHashSet<CrossRefLocation>();
                    xRefLocations.Add(dependentIdent.RefId, dependentLocations);
                }

                // Lookup by ident.RefId relies on the caller having already put the ident in the
                // dictionary; the top-level keys and the entries added above both ensure this.
                foreach (CrossRefLocation xRefsLocation in xRefLocations[ident.RefId])
                {
                    dependentLocations.Add(xRefsLocation);
                }

                // recursive call
                GetXRefsForDependentIdents(dependentIdent, xRefLocations);
            }
        }

        /// <summary>
        /// Extract the IIdentXrefLocations for a owner (block or network) from the IIdent.
        /// </summary>
        /// <param name="ident">The IIdent</param>
        /// <param name="owner">The xRefOwner which is used to filter the locations from the Ident Manager</param>
        /// <returns>The resulting list of locations</returns>
        private static List<CrossRefLocation> GetIdentXRefLocationsForOwner(IIdent ident, IXRefOwner owner)
        {
            // use a dictionary to eliminate double locations - this first step is necessary, to collect all locations for the given owner
            Dictionary<int, CrossRefLocation> locationDictionary = new Dictionary<int, CrossRefLocation>();
            foreach (CrossRefLocation location in ident.Locations)
            {
                // filter the CrossRefLocations for the correct owner
                if (location.NetId == owner.NetId)
                {
                    // Special check for references from DataBlock: btw block of same type with duplicated xrefs can be
                    // possible when consistency check was blocked due to communication errors. In both cases it is correct
                    if (ident is IDepDBBlock || ident is IDataTypeBlock)
                    {
                        // Only the first location per UId is kept, so duplicates at data blocks
                        // and data types collapse to one entry instead of showing up as surplus.
                        if (!locationDictionary.ContainsKey(location.UId))
                        {
                            locationDictionary.Add(location.UId, location);
                        }
                        continue;
                    }

                    if (!locationDictionary.ContainsKey(location.UId))
                    {
                        locationDictionary.Add(location.UId, location);
                    }
                }
            }

            // sort the list so we can compare two lists easier afterwards
            List<CrossRefLocation> locations = locationDictionary.Values.ToList();
            locations.Sort(ComparisonForIIdentXRefLocations);

            return locations;
        }

        /// <summary>
        /// Orders by UId only; used both for sorting and for matching in the merge walk, so both
        /// must use this same ordering.
        /// </summary>
        private static int ComparisonForIIdentXRefLocations(CrossRefLocation x, CrossRefLocation y)
        {
            if (x.UId < y.UId)
            {
                return -1;
            }

            if (x.UId > y.UId)
            {
                return 1;
            }

            return 0;
        }

        private IList<IIdent> GetListOfIdentsOfNetwork(IIdentManager identManager, int netId, bool repair)
        {
            IList<IIdent> listIdents = new List<IIdent>();

            // In check mode the enumeration is read directly; repair mode copies it first because
            // deletions may run while idents are in use.
            if (!repair)
            {
                foreach (IIdent ident in identManager.GetIdentsOfNetwork(netId))
                {
                    listIdents.Add(ident);
                }
            }
            else
            {
                //Because in consistency repair case, an "for each loop" over a enumeration of type IDictionaryEnumerable
                //(which is the return type of GetIdentsOfNetwork) seems to have problems:
                //1. First solution: loop over dictionary after the enumeration of filtered idents
                //2. Second correction: do not get the network dependent idents directly, but first get
                //   all idents (which is a simple enumeration but within an additional list)
                //   and then filter these for the network id
                //   and then copy them in an additional list
                //   and then return the last list in a "good order", because the "los" list return would not work, because it is an enumeration - again!
                IList<int> identsOfNetwork = new List<int>();

                foreach (IIdent ident in identManager.GetIdentsOfNetwork(netId))
                {
                    identsOfNetwork.Add(ident.RefId);
                }

                IList<IIdent> ret;
                {
                    IList<IIdent> allIdents = new List<IIdent>();

                    foreach (IIdent ident in identManager.GetIdentsByType(typeof(IIdent), true))
                    {
                        allIdents.Add(ident);
                    }
                    {
                        IList<IIdent> foundIt = new List<IIdent>();
                        foreach (IIdent ident in allIdents)
                        {
                            // Keeps only idents whose RefId belongs to the network, in the order
                            // of the full ident list.
                            if (identsOfNetwork.Contains(ident.RefId))
                            {
                                foundIt.Add(ident);
                            }
                        }
                        ret = new List<IIdent>();
                        // The filtered list is returned in reverse order.
                        for (int i = foundIt.Count - 1; i >= 0; i--)
                        {
                            ret.Add(foundIt[i]);
                        }
                    }
                }
                listIdents = ret;
            }
            return listIdents;
        }


        /// <summary>
        /// Collects per ident the locations to add (missing at the ident) and to delete (surplus at
        /// the ident) for one owner.
        /// </summary>
        private class XRefCheckResult
        {
            internal readonly PEDictionary<IIdent, IList<CrossRefLocation>> XRefsToDelete;
            internal readonly PEDictionary<IIdent, IList<CrossRefLocation>> XRefsToAdd;

            internal XRefCheckResult()
            {
                this.XRefsToDelete = new PEDictionary<IIdent, IList<CrossRefLocation>>();
                this.XRefsToAdd = new PEDictionary<IIdent, IList<CrossRefLocation>>();
            }

            internal void AddXRefToDelete(IIdent ident, CrossRefLocation xRef)
            {
                IList<CrossRefLocation> xRefs;
                if (XRefsToDelete.ContainsKey(ident))
                {
                    xRefs = XRefsToDelete[ident];
                }
                else
                {
                    xRefs = new List<CrossRefLocation>();
                    this.XRefsToDelete.Add(ident, xRefs);
                }
                xRefs.Add(xRef);
            }

            internal void AddXRefToAdd(IIdent ident, CrossRefLocation xRef)
            {
                IList<CrossRefLocation> xRefs;
                if (XRefsToAdd.ContainsKey(ident))
                {
                    xRefs = XRefsToAdd[ident];
                }
                else
                {
                    xRefs = new List<CrossRefLocation>();
                    this.XRefsToAdd.Add(ident, xRefs);
                }
                xRefs.Add(xRef);
            }
        }
    }
}
