using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Class for CheckConsistency/Repair Feature of Xref inconsistencies.
    /// </summary>
    internal class CheckRepairXRefLocations
    {
        #region Constructors

        /// <summary>
        /// CheckRepairXRefLocations Constructor.
        /// </summary>
        /// <param name="identManager">IIdentManager <paramref name="identManager"/> </param>
        /// <param name="consistencyLogger"> IIdentManagerConsistencyLogger <paramref name="consistencyLogger"/> </param>
        public CheckRepairXRefLocations(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
        }

        #endregion

        #region Check

        /// <summary>
        /// Checks if CheckConsistency detect XRef location inconsistencies.
        /// </summary>
        /// <param name="repair"> Repairs all XRef location inconsistencies if set to true, else the method will only log the Xref location inconsistencies. </param>
        /// <returns>true, if no XRef location inconsistencies are found, else returns false.</returns>
        public bool CheckAndRepair(bool repair)
        {
            // In read-only mode a repair request throws before any ident is touched; a check-only
            // run is always allowed.
            this.ValidateExecutionInReadOnlyMode(repair);

            var success = true;
            // check all idents for redundant XRefs and reserved UIds
            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.All).Cast<Ident>())
            {
                // Both checks run for every ident, even after one has failed, so every problem
                // gets logged in a single pass.
                if (!this.CheckForRedundantXRefs(ident, repair))
                {
                    success = false;
                }
                // CheckForReservedUIds always returns true, so this branch never sets success to
                // false; reserved UIds only produce warnings or repairs.
                if (!this.CheckForReservedUIds(ident, repair))
                {
                    success = false;
                }
            }
            // check and repair xrefs of internal reference idents
            success &= this.CheckAndRepairXRefsOfInternalReferences(repair);
            return success;
        }

        /// <summary>
        /// Checks for reserved UIds in XRef locations of any Ident.
        /// </summary>
        /// <returns>false if XRef locations with reserved UIds are found, true otherwise</returns>
        public bool CheckForReservedUIDsInXRefLocations()
        {
            var success = true;
            // check all idents for reserved UIds
            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.All).Cast<Ident>())
            {
                // Runs with repair false, so reserved-UId locations are only logged as warnings
                // and the result stays true.
                if (!this.CheckForReservedUIds(ident, false))
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Checks for XRef locations which exist multiple times in an Ident.
        /// </summary>
        /// <param name="repair">XRef locations are repaired if set to true.</param>
        /// <returns>False if redundant XRef locations are found.</returns>
        public bool CheckForRedundantXRefLocations(bool repair)
        {
            this.ValidateExecutionInReadOnlyMode(repair);

            var success = true;
            // check all idents for redundant XRefs
            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.All).Cast<Ident>())
            {
                if (!this.CheckForRedundantXRefs(ident, repair))
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Checks and repairs XRef locations which are missing for internal reference idents.
        /// </summary>
        /// <param name="repair">XRef locations are repaired if set to true.</param>
        /// <returns>False if internal reference idents with missing XRef locations are found.</returns>
        public bool CheckAndRepairXRefsOfInternalReferences(bool repair)
        {
            this.ValidateExecutionInReadOnlyMode(repair);

            var success = true;

            // Each source type below is paired with the ident its reference id points to, and the
            // source's locations must also appear on that referenced ident.
            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IAddress), false, IdentSearchMode.All))
            {
                // check and repair xrefs of referenced simaticstorage
                var address = ident as Address;
                if (address != null)
                {
                    // A reference id that resolves to nothing or to another type is skipped
                    // silently here, unlike missing index or block idents further down.
                    var referencedStorage = this.m_IdentManager.Get(address.WelratorStorageRefID) as SimaticStorage;
                    if (referencedStorage != null)
                    {
                        success &= this.CheckAndRepairRefIdentXRefLocations(address, referencedStorage, repair, "Address", "SimaticStorage");
                    }
                }
            }

            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IAlarm), false, IdentSearchMode.All))
            {
                // check and repair xrefs of referenced db
                var alarm = ident as Alarm;
                if (alarm != null)
                {
                    var referencedDb = this.m_IdentManager.Get(alarm.InstanceRefID) as AufDBBlock;
                    if (referencedDb != null)
                    {
                        success &= this.CheckAndRepairRefIdentXRefLocations(alarm, referencedDb, repair, "Alarm", "AufDBBlock");
                    }
                }
            }

            // Dep DB blocks are checked the other way round: locations they hold that none of
            // their dependencies have are treated as invalid and removed.
            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IDepDBBlock), false, IdentSearchMode.All))
            {
                success &= this.CheckAndRepairDepDBXRefLocations((DepDBBlock)ident, repair);
            }

            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IIndirectDBAccess), false, IdentSearchMode.All))
            {
                // check and repair xrefs of referenced interfaceaccess
                var indirectDBAccess = ident as IndirectDBAccess;
                if (indirectDBAccess != null)
                {
                    var referencedInterfaceAccess = this.m_IdentManager.Get(indirectDBAccess.InterfaceAcesssRefId) as InterfaceAccess;
                    if (referencedInterfaceAccess != null)
                    {
                        success &= this.CheckAndRepairRefIdentXRefLocations(indirectDBAccess, referencedInterfaceAccess, repair, "IndirectDBAccess", "InterfaceAccess");
                    }
                }
            }

            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(IStructuredTagAccess), false, IdentSearchMode.All))
            {
                // Check for StructuredTagAccess idents with valid type.
                var structuredTagAccess = ident as StructuredTagAccess;
                // A TypeIdentRefID of 0 is treated as "no type", so no lookup is made.
                if (structuredTagAccess != null && structuredTagAccess.TypeIdentRefID != 0)
                {
                    var referencedUDT = this.m_IdentManager.Get(structuredTagAccess.TypeIdentRefID) as DataTypeBlock;
                    if (referencedUDT != null)
                    {
                        success &= this.CheckAndRepairRefIdentXRefLocations(structuredTagAccess, referencedUDT, repair, "StructuredTagAccess", "DataTypeBlock");
                    }
                }
            }

            // Unlike the queries above, this one passes true for the second argument.
            foreach (var ident in m_IdentManager.GetIdentsByType(typeof(ISimaticStorage), true, IdentSearchMode.All))
            {
                // check and repair xrefs of indexes
                var storage = ident as SimaticStorage;
                if (storage != null)
                {
                    var indexesAreAttached = false;
                    var accessObjects = storage.AccessObjects;
                    if (accessObjects != null)
                    {
                        foreach (var accessObject in accessObjects)
                        {
                            if (accessObject != null)
                            {
                                var indexRefIDEntities = accessObject.RefIdIndices;
                                // A null or empty index array does not count as indexes being
                                // attached, so the storage falls through to the block access
                                // check.
                                if (indexRefIDEntities != null && indexRefIDEntities.Length != 0)
                                {
                                    indexesAreAttached = true;
                                    foreach (var indexId in indexRefIDEntities)
                                    {
                                        var referencedIndex = this.m_IdentManager.Get(indexId) as Ident;
                                        if (referencedIndex != null)
                                        {
                                            success &= this.CheckAndRepairRefIdentXRefLocations(storage, referencedIndex, repair, "SimaticStorage", "Index", true);
                                        }
                                        else
                                        {
                                            // A missing index ident is always reported as a check
                                            // error, even when repairing, because there is nothing
                                            // to add the location to.
                                            this.m_ConsistencyLogger.LogCheckError_InternalReferences_MissingIdent("SimaticStorage", ident.Display(), ident.RefId, "Index", indexId);
                                            success = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // if no indexes found => storage is base of a blockaccess => check and repair xrefs of base blocktype
                    if (!indexesAreAttached)
                    {
                        var blockAccess = ident as BlockAccess;
                        if (blockAccess != null)
                        {
                            var referencedBlockType = this.m_IdentManager.Get(blockAccess.BlockIdentRefID) as TypeOperand;
                            if (referencedBlockType != null)
                            {
                                success &= this.CheckAndRepairRefIdentXRefLocations(blockAccess, referencedBlockType, repair, "BlockAccess", "TypeOperand");
                            }
                            else
                            {
                                this.m_ConsistencyLogger.LogCheckError_InternalReferences_MissingIdent("BlockAccess", blockAccess.Display, blockAccess.RefId, "TypeOperand", blockAccess.BlockIdentRefID);
                                success = false;
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Checks all locations of the specified ident and its attached
        /// reference ident for a missing entry on the reference side 
        /// and if necessary repairs the identXrefInfo of the reference ident.
        /// </summary>
        /// <param name="ident">ident the xrefs of which are checked</param>
        /// <param name="referencedIdent">ident referenced by <paramref name="ident"/>, its xrefs are repaired if necessary</param>
        /// <param name="repair">repairs the referenced ident xrefs if set to true, otherwise logs the inconsistency</param>
        /// <param name="sourceType">type of source ident (used for loggin purposes only)</param>
        /// <param name="refType">type of reference ident (used for loggin purposes only)</param>
        /// <param name="indexReference">specifies that <paramref name="referencedIdent"/> is used inside an index of <paramref name="ident"/> (used to adjust accesskind)</param>
        /// <returns>true if no inconsistencies where found</returns>
        private bool CheckAndRepairRefIdentXRefLocations(Ident ident, Ident referencedIdent, bool repair, string sourceType, string refType, bool indexReference = false)
        {
            // Null idents count as consistent and are not logged.
            if (ident == null || referencedIdent == null)
            {
                return true;
            }

            var success = true;
            foreach (var xref in ident.Locations)
            {
                var unifiedXref = xref;
                // The location is converted before comparison and insertion, so the referenced
                // ident gets the converted form, not the raw source location.
                if (indexReference)
                {
                    // if referenced ident is referenced inside the index of another ident 
                    // the accesskind of the xref should be read access
                    unifiedXref = IdentManagerInternalHelper.ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(xref);
                }
                else if (sourceType.Equals("StructuredTagAccess", StringComparison.InvariantCulture) &&
                        refType.Equals("DataTypeBlock", StringComparison.InvariantCulture))
                {
                    unifiedXref = IdentManagerInternalHelper.StructuredTagCrossRefToDataTypeCrossRef(xref);
                }

                // Membership is checked through the external xref manager, not through
                // referencedIdent.Locations.
                if (!this.DoesIdentUseThisXRef(referencedIdent, unifiedXref))
                {
                    if (repair)
                    {
                        // In repair mode a missing location is added and logged as a success, and
                        // success stays true for that location.
                        referencedIdent.AddLocation(unifiedXref, true);
                        this.m_ConsistencyLogger.LogRepairSuccess_XRef_MissingXRefOfRefIdent(refType, referencedIdent.Display, referencedIdent.RefId, sourceType, ident.Display, ident.RefId, unifiedXref.NetId, unifiedXref.UId);
                    }
                    else
                    {
                        this.m_ConsistencyLogger.LogCheckError_XRef_MissingXRefOfRefIdent(refType, referencedIdent.Display, referencedIdent.RefId, sourceType, ident.Display, ident.RefId, unifiedXref.NetId, unifiedXref.UId);
                        success = false;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Checks if the specified ident uses the specified XRef.
        /// </summary>
        /// <param name="ident">ident to check for</param>
        /// <param name="xref">xref for which to check</param>
        /// <returns>true if specified ident uses the specified XRef</returns>
        private bool DoesIdentUseThisXRef(Ident ident, CrossRefLocation xref)
        {
            // Relies on CrossRefLocation equality as implemented by Contains on the returned
            // collection.
            return ident.ExternalXRefManager.GetLocations(ident).Contains(xref);
        }

        /// <summary>
        /// Checks all XRef locations of the specified dep ident
        /// to make sure that the reference identities, which are effectively used by
        /// the code of the dep ident, are in an XReference relation.
        /// </summary>
        /// <param name="depDBIdent">dep dbblock to check</param>
        /// <param name="repair">repairs found incorrect xreferences if set to true</param>
        /// <returns>true if no incorrect xreferences are found</returns>
        private bool CheckAndRepairDepDBXRefLocations(DepDBBlock depDBIdent, bool repair)
        {
            var success = true;

            // The set of invalid locations is built in full before any deletion, so deleting
            // inside the loop does not change what is enumerated.
            foreach (var invalidXRefLocationKey in CheckDepDBForInvalidXRefLocations(depDBIdent))
            {
                if (repair)
                {
                    // remove invalid xref information of the dep ident
                    depDBIdent.DeleteLocation(invalidXRefLocationKey.NetId, invalidXRefLocationKey.UId);

                    this.m_ConsistencyLogger.LogRepairSuccess_XRef_InvalidDepDBXRef(depDBIdent.Display,
                                                                                     depDBIdent.RefId,
                                                                                     invalidXRefLocationKey.NetId,
                                                                                     invalidXRefLocationKey.UId);
                }
                else
                {
                    this.m_ConsistencyLogger.LogCheckError_XRef_InvalidDepDBXRef(depDBIdent.Display, depDBIdent.RefId,
                                                                                 invalidXRefLocationKey.NetId, invalidXRefLocationKey.UId);
                    success = false;
                }
            }
            return success;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Validates whether the execution is permitted.
        /// </summary>
        /// <param name="repair"><para>Is "true" if the repair operation should be executed.</para>
        /// <para>Execution is not permitted if read only mode is activated in the IdentManager.</para>
        /// <para>Is "false" if the check operation should be executed.</para></param>
        private void ValidateExecutionInReadOnlyMode(bool repair)
        {
            if (!repair)
            {
                return;
            }

            // The cast assumes the ident manager is a BaseIdentManager; any other IIdentManager
            // implementation throws InvalidCastException here.
            if (((Workflow.BaseIdentManager)this.m_IdentManager).CurrentIdentManagerMode == IdentManagerMode.ReadOnly)
            {
                throw new InvalidIdentManagerAccessException("CheckConsistency repair operation not allowed in ReadStoredData mode of IdentManager.");
            }
        }

        /// <summary>
        /// Checks whether XRef locations exist multiple times in an Ident. If so, these locations are deleted.
        /// </summary>
        /// <param name="ident">Ident.</param>
        /// <param name="repair">Set to <c>true</c> if XRef locations should be repaired.</param>
        /// <returns><c>False</c> if redundant XRef locations are found, otherwise <c>true</c>.</returns>
        private bool CheckForRedundantXRefs(IIdent ident, bool repair)
        {
            var success = true;
            var locations = new List<CrossRefLocation>();
            // check if locations occur multiple times
            foreach (var location in ((Ident)ident).Locations)
            {
                // A linear Contains makes this quadratic in the number of locations; the first
                // occurrence is kept and later duplicates are dropped.
                if (locations.Contains(location))
                {
                    // found redundant xref
                    success = false;
                    // log faulty locations
                    if (repair)
                    {
                        // XRef will be fixed
                        this.m_ConsistencyLogger.LogRepairSuccess_XRef_RedundantXRef(ident.Display(), ident.RefId, location.NetId, location.UId);
                    }
                    else
                    {
                        // XRef is incorrect
                        this.m_ConsistencyLogger.LogCheckError_XRef_RedundantXRef(ident.Display(), ident.RefId, location.NetId, location.UId);
                    }
                }
                else
                {
                    locations.Add(location);
                }
            }
            // repair wrong locations
            // when all locations where found only once, no update is necessary
            if (success || !repair)
            {
                return success;
            }
            using (m_IdentManager.OpenTransaction())
            {
                // update locations in persistence manager
                ((Ident)ident).PersistentXRefLocations = locations;
            }
            // After a repair the result is true, even though duplicates were found.
            return true;
        }

        /// <summary>
        /// Checks whether XRef locations of an Ident use the reserved UId.
        /// When repairing, these locations are deleted as long as at least one location remains.
        /// </summary>
        /// <param name="ident">Ident.</param>
        /// <param name="repair">Set to <c>true</c> if XRef locations should be repaired.</param>
        /// <returns>Always <c>true</c>; reserved UIds are only reported as warnings.</returns>
        private bool CheckForReservedUIds(IIdent ident, bool repair)
        {
            var success = true;
            // A transaction is opened for every ident, even in check-only mode where nothing is
            // deleted.
            using (m_IdentManager.OpenTransaction())
            {
                var locationsToDelete = new List<CrossRefLocation>();
                var locations = ident.Locations.ToList();
                foreach (var location in locations)
                {
                    if (location.UId == ReservedUId)
                    {
                        // the last remaining location is kept
                        if (!repair || locations.Count - locationsToDelete.Count == 1)
                        {
                            this.m_ConsistencyLogger.LogCheckWarning_XRef_ReservedUid(ident.Display(), ident.RefId, location.NetId, location.UId);
                        }
                        else
                        {
                            locationsToDelete.Add(location);
                            this.m_ConsistencyLogger.LogRepairSuccess_XRef_ReservedUid(ident.Display(), ident.RefId, location.NetId, location.UId);
                        }
                    }
                }
                // Deletion waits until after the scan because the scan works on a snapshot copy of
                // the locations.
                foreach (var location in locationsToDelete)
                {
                    ((Ident)ident).DeleteLocation(location);
                }
            }
            return success;
        }

        //find invalid XRef locations
        internal static IEnumerable<CrossRefLocation> CheckDepDBForInvalidXRefLocations(DepDBBlock depDBIdent)
        {
            var identManager = depDBIdent.BaseIdentManagerPrivate;

            //find correct xrefs

            //query all appending idents and gather correct xref
            //this is quicker when first gathering the full amount of idents and
            //end up with a correct list of xrefs instead of unioning the lists 
            //for the xrefs constantly

            var xrefsThatExistForIdentsInCu = new PEHashSet<CrossRefLocation>();
            // Collects every location of the idents this DB depends on; ids that no longer resolve
            // add nothing.
            foreach (var identId in depDBIdent.IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                var xrefIdent = identManager.Get(identId);
                if (xrefIdent != null)
                    foreach (var existingXref in ((IIdentXRefInfo)xrefIdent).Locations)
                    {
                        xrefsThatExistForIdentsInCu.Add(existingXref);
                    }
            }

            //find inconsistent xrefs

            var xrefsThatDontApply = new PEHashSet<CrossRefLocation>();
            // A location on the dep DB that none of its dependencies hold is reported as invalid;
            // if there are no dependencies, all its locations are reported.
            foreach (var xref in depDBIdent.Locations)
            {
                if (!xrefsThatExistForIdentsInCu.Contains(xref))
                {
                    xrefsThatDontApply.Add(xref);
                }
            }

            return xrefsThatDontApply;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Locations whose UId equals this value are treated as reserved by CheckForReservedUIds.
        /// </summary>
        private const int ReservedUId = 5;

        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        #endregion
    }
}
