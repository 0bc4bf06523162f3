/*
 * Compares the cross-reference locations expected for one network (given as per-UId results) with
 * the locations the ident manager actually holds, and can repair the differences.
 * CheckLocationDetails stores the UId-based results, merges them into one element per ident, and
 * fills CheckResultContainer. When a fix is requested and ident-based differences exist,
 * FixLocations works inside an ident manager transaction. It adds a temporary location to the
 * affected idents and deletes their locations at the affected UIds. It then rebuilds them with
 * FixLocation, removes the temporary location and records RepairResultContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl
{
    /// <summary>
    /// Each instance is bound to one network id and one ident manager. The two expected-location
    /// lists are rebuilt on every CheckLocationDetails call, and the private helpers rely on them
    /// being set first.
    /// </summary>
    internal class LocationContentCheck
    {
        #region [Member Variables]
        /// <summary>
        /// Network id used to filter every location read, deleted or created here; locations with
        /// another NetId are never touched.
        /// </summary>
        private readonly int m_CompileUnitRefId;
        private readonly IBlock m_Parent;
        private readonly Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager m_IdentManager;

        //Activate for debugging the IdentManager state

        private readonly Interface.ICheckLogger m_Logger;

        /// <summary>
        /// Read only in the constructor, so changing it affects instances created afterwards, not
        /// existing ones.
        /// </summary>
        public static bool m_ActivateLogger = false;

        /// <summary>
        /// Used only to look up whether an ident already has a location with a given UId in this
        /// network.
        /// </summary>
        private readonly IIdentInfo m_IdentInfo;

        /// <summary>
        /// Supplied by the caller of CheckLocationDetails; holds one entry per UId that was
        /// compared.
        /// </summary>
        private IList<Interface.ILocationDetailsCompareUIdResult> m_AllExpectedLocationsUIdBased;
        /// <summary>
        /// One element per ident RefId, derived from the UId-based list plus every ident of the
        /// network.
        /// </summary>
        private IList<Interface.IIdentListElement> m_AllExpectedLocationsIdentsBased;
        #endregion

        #region [Ctor]
        public LocationContentCheck(IBlock parent, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, int compileUnitRefId)
        {
            m_Parent = parent ?? throw new ArgumentNullException("parent");
            m_CompileUnitRefId = compileUnitRefId;
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");

            // The logger stays null unless the static flag is set, so every logging call below
            // uses the null-conditional operator.
            m_Logger = m_ActivateLogger ? Logger.CheckLogger.Create() : null;
            IWorkingContext workingContext = identManager.WorkingContext;
            m_IdentInfo = workingContext.DlcResolver.Get<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().CreateIdentInfo();
        }
        #endregion

        #region [Public Properties]
        public static bool ActivateLogger
        {
            get { return m_ActivateLogger; }
            set { m_ActivateLogger = value; }
        }
        /// <summary>
        /// Result as it was before any repair; reset to null at the start of each check.
        /// </summary>
        public Interface.ICheckResultContainer CheckResultContainer { get; private set; }
        /// <summary>
        /// Stays null unless a fix was requested and at least one ident-based difference was found.
        /// </summary>
        public Interface.ICheckResultContainer RepairResultContainer { get; private set; }
        #endregion

        #region [Private Methods]
        /// <summary>
        /// Sums ExpectedXRefsCount over the UId-based results, giving 0 when CheckLocationDetails
        /// has not supplied them yet.
        /// </summary>
        private int GetCountOfLocationsFromSource()
        {
            int count = 0;

            if (m_AllExpectedLocationsUIdBased != null)
            {
                foreach (Interface.ILocationDetailsCompareUIdResult item in m_AllExpectedLocationsUIdBased)
                {
                    count += item.ExpectedXRefsCount;
                }
            }

            return count;
        }
        /// <summary>
        /// A null filter means every mismatching UId is returned. Otherwise only results whose UId
        /// is in the list are returned, so UpdateLocations stays limited to the UIds chosen for
        /// repair.
        /// </summary>
        private IList<Interface.ILocationDetailsCompareUIdResult> GetAllLocationsWithErrorsUIdBased(IList<int> uIdsRequireModification)
        {
            return m_AllExpectedLocationsUIdBased.Where(a => !a.AllXRefsHaveSameContent).Where(a => uIdsRequireModification == null || uIdsRequireModification.Contains(a.UId)).ToList();
        }
        /// <summary>
        /// Counts the locations that actually exist in this network, summed over the idents the
        /// manager reports for it, for comparison with the source count.
        /// </summary>
        private int GetCountOfLocationsFromIdents()
        {
            int count = 0;

            IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> allidents = m_IdentManager.GetIdentsOfNetwork(m_CompileUnitRefId);

            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident in allidents)
            {
                IList<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocations = GetXRefLocationsOfCurrentCompileUnit(ident);
                count += xrefLocations.Count;
            }

            return count;
        }

        /// <summary>
        /// Copies the ident's locations first and then keeps only those whose NetId equals this
        /// network id.
        /// </summary>
        private List<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> GetXRefLocationsOfCurrentCompileUnit(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            List<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocations = new List<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>();

            IList<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> identXRefLocations = ident.Locations.ToList();

            foreach (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation identXRefLocation in identXRefLocations)
            {
                // Explicitly check for the current network to obtain only those entries that are relevant for the current network.
                if (identXRefLocation.NetId == m_CompileUnitRefId)
                    xRefLocations.Add(identXRefLocation);
            }

            return xRefLocations;
        }
        /// <summary>
        /// The order of steps matters. The temporary location is built before any deletion, so its
        /// UId is free among the current locations. Pinning happens before deletion, and unpinning
        /// only after UpdateLocations. RepairResultContainer is computed while the transaction is
        /// still open.
        /// </summary>
        private void FixLocations()
        {
            IList<Interface.IIdentListElement> allLocationsWithErrorsIdentBased = GetAllLocationsWithErrorsIdentBased();
            if (allLocationsWithErrorsIdentBased != null && allLocationsWithErrorsIdentBased.Count > 0)
            {
                using (m_IdentManager.OpenTransaction())
                {
                    m_Logger?.LogIdentManagerContent(m_IdentManager, "Pre fixing IdentManager state");
                    m_Logger?.LogAllExpectedLocationsIdentsBased(allLocationsWithErrorsIdentBased, "allLocationsWithErrorsIdentBased in FixLocations");

                    Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation tempXRef = GetTemporaryXRefLocation();
                    IList<int> uIdsRequireModification = GetAllUIdsRequireModification(allLocationsWithErrorsIdentBased);

                    m_Logger?.LogUIdsRequireModifiction(uIdsRequireModification, "in FixLocations");

                    IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> identsToPin = GetAllIdentsToPin(uIdsRequireModification);

                    PinIdents(tempXRef, identsToPin);
                    DeleteAllXRefForUIdsRequireModification(uIdsRequireModification);
                    UpdateLocations(uIdsRequireModification);

                    UndoPinIdents(tempXRef, identsToPin);

                    RepairResultContainer = GetNewCheckResultContainer();

                    m_Logger?.LogIdentManagerContent(m_IdentManager, "Fixed IdentManager states");
                }
            }
        }

        /// <summary>
        /// Each pass calls UpdateLocation only for results still mismatching, then re-queries.
        /// Because success is combined with &amp;=, a single failed update ends the loop after the
        /// current pass.
        /// </summary>
        private void UpdateLocations(IList<int> uIdsRequireModification)
        {
            bool success = true;
            IList<Interface.ILocationDetailsCompareUIdResult> locationsWithError = GetAllLocationsWithErrorsUIdBased(uIdsRequireModification);
            // Repeats until no affected UId has mismatching content. The loop stops once
            // UpdateLocation has reported that it cannot make the content equal.
            do
            {
                foreach (Interface.ILocationDetailsCompareUIdResult item in locationsWithError)
                {
                    if (!item.AllXRefsHaveSameContent)
                    {
                        Interface.IFixLocation fixLocation = Fix.FixLocation.Create(item.Ident, item.IdentList);
                        success &= fixLocation.UpdateLocation();
                    }
                }

                locationsWithError = GetAllLocationsWithErrorsUIdBased(uIdsRequireModification);
            } while (success && locationsWithError.Count > 0);
        }



        /// <summary>
        /// Runs in two passes. The first deletes the location of each selected UId result from that
        /// result's own ident. For instructions, this happens only when the first ident list
        /// element's change list marks that UId for deletion. The second pass scans every ident in
        /// the manager and removes any remaining location in this network at an affected UId.
        /// </summary>
        private void DeleteAllXRefForUIdsRequireModification(IList<int> uIdsRequireModification)
        {
            IEnumerable<Interface.ILocationDetailsCompareUIdResult> locationsRequireModification = m_AllExpectedLocationsUIdBased.Where(a => uIdsRequireModification.Contains(a.UId));
            foreach (Interface.ILocationDetailsCompareUIdResult location in locationsRequireModification)
            {
                if (location.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction)
                {
                    Interface.IXRefChangeList change = location.IdentListElements?.FirstOrDefault()?.XRefChangeList;
                    if (change?.LocationsToDelete != null && change.LocationsToDelete.Any(a => a.UId == location.UId))
                        location.Ident.DeleteLocation(m_CompileUnitRefId, location.UId);
                }
                else
                {
                    location.Ident.DeleteLocation(m_CompileUnitRefId, location.UId);
                }
            }

            // For an instruction, a location matching an expected result by RefId and UId is left
            // here and handled only by the first pass's rule.
            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent identToPurge in m_IdentManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent), true))
            {
                IList<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocationsToPurge = identToPurge.Locations.Where(a => a.NetId == m_CompileUnitRefId).Where(a => uIdsRequireModification.Contains(a.UId)).ToList();
                foreach (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xRefToPurge in xRefLocationsToPurge)
                {
                    // No Instructions are checked
                    if (identToPurge is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction)
                    {
                        //Ident and XRef wasn't deleted multiple times already
                        if (!m_AllExpectedLocationsUIdBased.Any(a => a.Ident.RefId == identToPurge.RefId && a.UId == xRefToPurge.UId && m_CompileUnitRefId == xRefToPurge.NetId))
                            identToPurge.DeleteLocation(m_CompileUnitRefId, xRefToPurge.UId);
                    }
                    else
                    {
                        identToPurge.DeleteLocation(m_CompileUnitRefId, xRefToPurge.UId);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the temporary location from every pinned ident, using the same NetId and UId
        /// that PinIdents added.
        /// </summary>
        private static void UndoPinIdents(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation tempXRef, IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> identsToPin)
        {
            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident in identsToPin)
            {
                ident.DeleteLocation(tempXRef.NetId, tempXRef.UId);
            }
        }

        /// <summary>
        /// Adds the temporary read location to each ident that does not already hold a location
        /// with that UId in this network. Each affected ident then keeps a location in this network
        /// while its real ones are deleted and rebuilt.
        /// </summary>
        private void PinIdents(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation tempXRef, IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> identsToPin)
        {
            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident in identsToPin)
            {
                if (!TryGetXRefLocationFromIdent(ident, tempXRef.UId, out Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation _))
                {
                    ident.AddLocation(tempXRef);
                }
            }
        }

        private bool TryGetXRefLocationFromIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, int uid, out Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation iidentXRefLocation)
        {
            return m_IdentInfo.TryGetXRefLocationFromIdent(ident, m_CompileUnitRefId, uid, out iidentXRefLocation);
        }

        /// <summary>
        /// Collects the distinct idents of the UId results being modified. It then sorts them in
        /// reverse of the order GetIdentsByType returns. The comparer b-index minus a-index puts
        /// idents later in that list first, and idents missing from it get index -1 and end up
        /// last.
        /// </summary>
        private IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> GetAllIdentsToPin(IList<int> uIdsRequireModification)
        {

            List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> identsToPin = new List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent>();
            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident in m_AllExpectedLocationsUIdBased.Where(a => uIdsRequireModification.Contains(a.UId)).Select(a => a.Ident).Where(a => !identsToPin.Contains(a)))
            {
                identsToPin.Add(ident);
            }

            List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> identsInDependencyOrder = m_IdentManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent), true).ToList();
            identsToPin.Sort((a, b) => identsInDependencyOrder.IndexOf(b) - identsInDependencyOrder.IndexOf(a));
            return identsToPin;
        }

        /// <summary>
        /// Flattens the add, delete and update lists of every change list into their UIds, skipping
        /// null or empty lists. It keeps first-seen order without duplicates; for example, add {5}
        /// and delete {5, 7} yield [5, 7].
        /// </summary>
        private static IList<int> GetAllUIdsRequireModification(IList<Interface.IIdentListElement> allLocationsWithErrorsIdentBased)
        {
            IList<int> uIdsRequireModification = new List<int>();
            foreach (int uId in allLocationsWithErrorsIdentBased.SelectMany(a =>
            {
                Interface.IXRefChangeList changes = a.XRefChangeList;
                List<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> result = new List<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>();
                if (changes.LocationsToAdd?.Count > 0)
                    result.AddRange(changes.LocationsToAdd);
                if (changes.LocationsToDelete?.Count > 0)
                    result.AddRange(changes.LocationsToDelete);
                if (changes.LocationsToUpdate?.Count > 0)
                    result.AddRange(changes.LocationsToUpdate);
                return result;
            }).Select(a => a.UId))
            {
                if (!uIdsRequireModification.Contains(uId))
                    uIdsRequireModification.Add(uId);
            }

            return uIdsRequireModification;
        }

        /// <summary>
        /// Builds a read-access location in this network whose UId collides with no expected or
        /// existing location, so deleting it later cannot remove a real location.
        /// </summary>
        private Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation GetTemporaryXRefLocation()
        {
            int uId = GetUIdNotUsedInNetwork(GetAllUIdsCurrentlyUsedInNet());
            return new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation
            {
                NetId = m_CompileUnitRefId,
                UId = uId,
                AccessKind = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.read
            };
        }

        /// <summary>
        /// Counts up from 21 until a value is not in the list; for example, with 21 and 22 in use
        /// the result is 23.
        /// </summary>
        private static int GetUIdNotUsedInNetwork(IList<int> allUIdsCurrentlyUsedInNet)
        {
            int result = 21;
            while (allUIdsCurrentlyUsedInNet.Contains(result))
                ++result;
            return result;
        }

        /// <summary>
        /// Starts with the UIds of all expected results and then adds the UIds of every ident
        /// location in this network that is not yet present. The returned list covers both sources,
        /// and the added UIds appear only once.
        /// </summary>
        private IList<int> GetAllUIdsCurrentlyUsedInNet()
        {
            IList<int> allUIdsCurrentlyUsedInNet = m_AllExpectedLocationsUIdBased.Select(a => a.UId).ToList();
            foreach (int uId in m_IdentManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent), true)
                .SelectMany(ident => ident.Locations).Where(a => a.NetId == m_CompileUnitRefId).Where(a => !allUIdsCurrentlyUsedInNet.Contains(a.UId)).Select(a => a.UId))
            {
                if (!allUIdsCurrentlyUsedInNet.Contains(uId))
                    allUIdsCurrentlyUsedInNet.Add(uId);
            }

            return allUIdsCurrentlyUsedInNet;
        }
        /// <summary>
        /// Merges the per-UId results into one element per ident RefId, adding the expected
        /// locations of each occurrence to that element. It then appends an element with no added
        /// expectations for each network ident that appears in no result, so those idents are still
        /// compared.
        /// </summary>
        private IList<Interface.IIdentListElement> GetAllExpectedLocationsIdentsBased()
        {
            IDictionary<int, Interface.IIdentListElement> identRefIdToExpectedLocations = new Dictionary<int, Interface.IIdentListElement>();
            foreach (Interface.ILocationDetailsCompareUIdResult item in m_AllExpectedLocationsUIdBased)
            {
                foreach (Interface.IIdentListElement identListElement in item.IdentListElements)
                {
                    if (!identRefIdToExpectedLocations.TryGetValue(identListElement.Ident.RefId, out Interface.IIdentListElement expectedLocation))
                    {
                        expectedLocation = List.IdentListElement.Create(identListElement.Ident, m_CompileUnitRefId, 0);
                        identRefIdToExpectedLocations.Add(identListElement.Ident.RefId, expectedLocation);
                    }
                    expectedLocation.AddExpectedLocation(identListElement.ExpectedLocations);
                }
            }

            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent item in ((System.Collections.IEnumerable)m_IdentManager.GetIdentsOfNetwork(m_CompileUnitRefId)).Cast<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent>().Where(a => !identRefIdToExpectedLocations.ContainsKey(a.RefId)))
            {
                identRefIdToExpectedLocations.Add(item.RefId, List.IdentListElement.Create(item, m_CompileUnitRefId, 0));
            }

            return identRefIdToExpectedLocations.Values.ToList();
        }
        /// <summary>
        /// Clears both result containers before rebuilding the ident-based list, so results from a
        /// previous call never remain visible.
        /// </summary>
        private void UpdateAllExpectedLocations()
        {
            CheckResultContainer = null;
            RepairResultContainer = null;

            m_Logger?.LogIdentManagerContent(m_IdentManager, "Initial IdentManager state");

            m_AllExpectedLocationsIdentsBased = GetAllExpectedLocationsIdentsBased();

            m_Logger?.LogAllExpectedLocationsUIdBased(m_AllExpectedLocationsUIdBased, "UpdateAllExpectedLocations");
            m_Logger?.LogAllExpectedLocationsIdentsBased(m_AllExpectedLocationsIdentsBased, "UpdateAllExpectedLocations");
        }
        private void RunCheck()
        {
            // Count of real locations
            CheckResultContainer = GetNewCheckResultContainer();
        }
        /// <summary>
        /// Recomputes both counts and both error lists from the current state, which is why
        /// FixLocations can reuse it for the repair result. First() throws if a mismatching UId
        /// result has no ident list elements.
        /// </summary>
        private Interface.ICheckResultContainer GetNewCheckResultContainer()
        {
            return CheckResult.CheckResultContainer.Create(GetCountOfLocationsFromSource(), GetCountOfLocationsFromIdents(), GetAllLocationsWithErrorsUIdBased(null).Select(a => CheckResult.CheckResultForUsage.Create(a.IdentList, a.IdentListElements.First())).ToList(), GetAllLocationsWithErrorsIdentBased().Select(a => CheckResult.CheckResultForUsageElement.Create(a.Ident, a.ExistingLocations, a.ExpectedLocations)).ToList());
        }

        /// <summary>
        /// An ident counts as erroneous when its change list holds at least one location to add,
        /// delete or update.
        /// </summary>
        private IList<Interface.IIdentListElement> GetAllLocationsWithErrorsIdentBased()
        {
            return m_AllExpectedLocationsIdentsBased.Where(a => a.XRefChangeList.CountLocationsToChange > 0).ToList();
        }
        #endregion

        #region [Public Methods]
        /// <summary>
        /// The only entry point. It must run before reading CheckResultContainer or
        /// RepairResultContainer, and each call replaces the input list and both results.
        /// </summary>
        public void CheckLocationDetails(IList<Interface.ILocationDetailsCompareUIdResult> allExpectedLocationsUIdBased, bool fixXRef)
        {
            m_AllExpectedLocationsUIdBased = allExpectedLocationsUIdBased ?? throw new ArgumentNullException("allExpectedLocationsUIdBased");
            UpdateAllExpectedLocations();
            RunCheck();
            if (fixXRef)
            {
                FixLocations();
            }
        }
        #endregion
    }
}
