namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Automation.Basics;
    using Automation.Basics.Collections.Generic;
    using Automation.ObjectFrame;
    using DOLInternal.Consistency;
    using DOLExternal.Consistency;
    using DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using DAC.Storage;
    using DOL.DependencyAbstraction.SplTags;
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using DOL.IdentBl;
    using DOL.IdentBl.Interfaces;
    using DOL.IdentFactory.Interfaces;
    using DOL.Workflow;
    using BlockHandling.DOLExternal;
    using PlcLanguages.SharedServices.Consistency.KHPPriorV14;
    using PlcLanguages.SharedServices.Consistency.FixedIndexLinkCollection;
    using PlcLanguages.Consistency;
    using PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Implements IM logic for executing consistency checks on IMs
    /// </summary>
    /// <remarks>As basis for call from tests too, each result is reported directly to consistency logger</remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Is necessary in subsystem")]
    internal class IdentManagerCheckConsistencyLogic : IIMCheckConsistencyLogic
    {
        /// <summary>
        /// Enumeration for the different SimpleAccess Checks available
        /// </summary>
        [Flags]
        private enum SimpleAccessChecks
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0,

            /// <summary>
            /// SA Address
            /// </summary>
            Address = 1,

            /// <summary>
            /// SA Type
            /// </summary>
            Type = 2,

            /// <summary>
            /// All
            /// </summary>
            All = Address | Type,
        }

        /// <summary>
        /// IdentManager
        /// </summary>
        private readonly DOLInternal.Workflow.IIdentManager m_IdentManager;

        /// <summary>
        /// IdentManager Check Consistency Logic
        /// </summary>
        /// <param name="logger">Identmanager consistency logger</param>
        /// <param name="identManager">Identmanager</param>
        public IdentManagerCheckConsistencyLogic(IdentManagerConsistencyLogger logger, DOLInternal.Workflow.IIdentManager identManager)
        {
            m_IdentManager = identManager;
            this.ConsistencyLogger = logger;
        }

        /// <summary>
        /// Gets the consistency logger
        /// </summary>
        private IdentManagerConsistencyLogger ConsistencyLogger { get; }

        /// <summary>
        /// Gets the IdentManager
        /// </summary>
        private DOLInternal.Workflow.IIdentManager IdentManager
        {
            get => m_IdentManager;
        }

        /// <summary>
        /// Checks all XRefLocations for correctness of IdentManagerRoot and IdentRefID
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairXRefLocations(bool repair)
        {
            // Each call builds a new logic object, so no state carries over between the XRef
            // checks.
            CheckRepairXRefLocations logic = new CheckRepairXRefLocations(this.IdentManager, this.ConsistencyLogger);
            return logic.CheckAndRepair(repair);
        }

        /// <summary>
        /// Checks and repairs XRefLocations of internal references
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairXRefsOfInternalReferences(bool repair)
        {
            CheckRepairXRefLocations logic = new CheckRepairXRefLocations(this.IdentManager, this.ConsistencyLogger);
            return logic.CheckAndRepairXRefsOfInternalReferences(repair);
        }

        /// <summary>
        /// Check xref locations which have a reserved UID as identifier
        /// </summary>
        /// <returns><c>true</c> if no errors found in XRefLocations, otherwise <c>false</c></returns>
        public bool CheckForReservedUIDsInXRefLocations()
        {
            CheckRepairXRefLocations logic = new CheckRepairXRefLocations(this.IdentManager, this.ConsistencyLogger);
            return logic.CheckForReservedUIDsInXRefLocations();
        }

        /// <summary>
        /// Check for redundant XRefLocations having the same reference as an IdentContainedIn Relation
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        public bool CheckForRedundantXRefLocations(bool repair)
        {
            CheckRepairXRefLocations logic = new CheckRepairXRefLocations(this.IdentManager, this.ConsistencyLogger);
            return logic.CheckForRedundantXRefLocations(repair);
        }

        /// <summary>
        /// Checks and repairs data of SimpleAccess which is inconsistent to the corresponding tag in the database
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="executeDuringUpgrade">Executes address and type coherence check if the system is in update state</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairSimpleAccessData(bool repair, bool executeDuringUpgrade = false)
        {
            return this.CheckAndRepairSimpleAccessDataInternal(repair, SimpleAccessChecks.All, executeDuringUpgrade);
        }

        /// <summary>
        /// Checks and repairs SimpleAccess address data
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairSimpleAddressData(bool repair)
        {
            return this.CheckAndRepairSimpleAccessDataInternal(repair, SimpleAccessChecks.Address, false);
        }

        /// <summary>
        /// Checks and repairs SimpleAccess type data
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="executedDuringUpgrade">Executes this check if the system is in an upgrade state</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairSimpleAccessTypeData(bool repair, bool executedDuringUpgrade)
        {
            return this.CheckAndRepairSimpleAccessDataInternal(repair, SimpleAccessChecks.Type, executedDuringUpgrade);
        }

        /// <summary>
        /// Checks and repairs the offsets of global accesses with are wrong
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all unresolved AWL/LAD/InterfaceAccess</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if the offsets are consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairGlobalAccessWrongOffset(IDictionary<int, IdentCheckResult> checkResult, bool repair)
        {
            ((BaseIdentManager)m_IdentManager).EnsureNotInReadOnlyMode();

            if (checkResult == null)
            {
                throw new ArgumentNullException(nameof(checkResult));
            }

            // Factory tooling and the cache builder get no offset check at all and always report
            // success.
            if (IdentManager.WorkingContext.WorkingContextEnvironment ==
                WorkingContextEnvironment.VBEApplication ||
                IdentManager.WorkingContext.WorkingContextEnvironment ==
                WorkingContextEnvironment.FactoryCacheBuilder)
            {
                // Task PLCLangE-1444, PLCLangE-2087: no consitency-check during Factory-Tool or FactoryCacheBuilder
                // PCT shutdown region
                return true;

                // PCT shutdown region end
            }

            bool success = true;
            CheckRepairGlobalAccessWrongOffset logic = new CheckRepairGlobalAccessWrongOffset(
                this.IdentManager,
                this.ConsistencyLogger,
                checkResult);

            // CheckResult
            logic.Check();
            // Every wrong offset found by Check either gets repaired or makes the result false; in
            // repair mode the result stays true.
            foreach (GlobalAccess globalAccess in logic.WrongGlobalAccessOffsets.Keys)
            {
                if (repair)
                {
                    // Execute Repair in a single transaction and log it. Repair and log could be part of a single transaction but
                    // the repair is not executed on the persistency
                    using (m_IdentManager.OpenTransaction())
                    {
                        logic.Repair(globalAccess);
                        // The block to mark is taken from the ident manager owning the access, not
                        // from this instance's context.
                        var iecplObject =
                            IecplUtilities.GetIECPLObject(
                                globalAccess.BaseIdentManagerPrivate.ExternalContext.ContextObject);
                        this.SetBlockOutOfDate(
                            iecplObject,
                            globalAccess.BaseIdentManagerPrivate.WorkingContext,
                            true);
                    }

                    logic.LogRepairSuccess(globalAccess);
                }
                else
                {
                    logic.LogCheckError(globalAccess);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Checks and repairs multiple BlockInterfaceInfo Idents which are available for same MemberPosition and SubRef.
        /// That case could occur if an upgrade of EmbeddedData from a version before V13 to V13 or higher version
        /// has been failed or if a normal copy and paste event of a block has been failed.
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all to be checked BlockInterfaceInfo idents</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns>Result</returns>
        public IMResult CheckAndRepairMultipleBlockInterfaceInfoIdents(IDictionary<int, IdentCheckResult> checkResult, bool repair)
        {
            // Null checkResult throws before the read-only guard, the reverse of the order in
            // CheckAndRepairGlobalAccessWrongOffset.
            if (checkResult == null)
            {
                throw new ArgumentNullException(nameof(checkResult));
            }

            ((BaseIdentManager)m_IdentManager).EnsureNotInReadOnlyMode();

            // Return value
            IMResult result = new IMResult(true, new List<DOLExternal.Ident.IIdent>());

            // Initialize logic and logger
            var providerSig7 = ConsistencyMessages.GetProvider(34, "CC");
            var khpPriorV14Logger = new GeneralKHPPriorV14Logger(providerSig7, this.ConsistencyLogger.BaseLogger);
            var logic = new CheckRepairMultipleBlockInterfaceInfo(
                m_IdentManager,
                this.ConsistencyLogger,
                khpPriorV14Logger,
                checkResult);

            // Execute check
            logic.Check();

            // handle check found multiple BlockInterfaceInfos
            if (logic.HasErrors)
            {
                // Check known how protection & giveUserFootInDoor flag
                var block = (IBlock)IecplUtilities.GetIECPLObject(m_IdentManager.ExternalContext.ContextObject);

                //// KHPbefore 13SP1 reject this repairment and output only a warning
                if (KhpBlockUtilities.IsKhpBeforeV14(block))
                {
                    logic.LogGeneralKHPPriorV14();
                    result.Result = false;
                    return result;
                }

                if (repair)
                {
                    this.RepairMultipleBlockInterfaceInfoIdents(logic, result);
                }
                else
                {
                    // Read once so each duplicate is logged with the message variant matching the
                    // block's protection state.
                    bool khpActive = block.IsKnowHowProtectionActive(false);
                    foreach (var ident in logic.MultipleBlockInterfaceInfoIdents.Keys)
                    {
                        if (khpActive)
                        {
                            logic.LogCheckError_InsideKHPBlock(ident);
                        }
                        else
                        {
                            logic.LogCheckError(ident);
                        }
                    }

                    result.Result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Repairs BlockInterfaceInfos which has to be merged due to some inconsistencies
        /// </summary>
        /// <param name="checkLogic">Logic to repair errors found</param>
        /// <param name="result">Result</param>
        private void RepairMultipleBlockInterfaceInfoIdents(
            CheckRepairMultipleBlockInterfaceInfo checkLogic,
            IMResult result)
        {
            // All merges share one transaction so the duplicates of a block are merged as a unit;
            // success is logged per ident inside it.
            using (m_IdentManager.OpenTransaction())
            {
                // No block is marked out of date here, unlike the other repairs in this class.
                foreach (var identToBeRepaired in checkLogic.MultipleBlockInterfaceInfoIdents.Keys)
                {
                    checkLogic.Repair(identToBeRepaired, result.MergedIdents);
                    checkLogic.LogRepairSuccess(identToBeRepaired);
                }
            }
        }

        /// <summary>
        /// Checks and repairs BlockInterfaceInfo Idents which have the wrong IdPath. That means the idpath points to
        /// a member which is not anymore available (e.g. removed, renamed) in the corresponding block interface.
        /// That case could occur during the last upgrade of EmbeddedData of numbers before V13 as V13
        /// interface of IECPLObject.
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all to be checked BlockInterfaceInfo idents</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if everything is consistent, otherwise <c>false</c></returns>
        public bool CheckAndRepairBlockInterfaceInfoIdentsWrongIdPath(IDictionary<int, IdentCheckResult> checkResult, bool repair)
        {
            if (checkResult == null)
            {
                throw new ArgumentNullException(nameof(checkResult));
            }

            ((BaseIdentManager)m_IdentManager).EnsureNotInReadOnlyMode();

            // Check and repair are exclusive: in repair mode the result of Repair alone is
            // returned.
            var logic = new CheckRepairBlockInterfaceInfoWithWrongIdPath(m_IdentManager, this.ConsistencyLogger, checkResult);

            if (!repair)
            {
                return logic.Check();
            }

            return logic.Repair();
        }

        /// <summary>
        /// Checks all FixedIndexLinkCollections inside an IdentManager by checking their
        /// FixedIndexLinkTargets.
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if everything is consistent, otherwise <c>false</c></returns>
        public bool CheckFixedIndexLinkCollections(bool repair)
        {
            bool success = true;
            var logic = new FixedIndexLinkCollectionCheckLogic(
                new FixedIndexLinkCollectionCheckLogger(
                    ConsistencyMessages.GetProvider(34, "CC"),
                    this.ConsistencyLogger.BaseLogger));
            // Usages are counted before the collections are read so each link collection can be
            // matched against how many idents point at each index.
            var relationAndUseCounts = GetIdentUsagesOfFixedIndexLinkCollections();
            var identContainer = ((IdentManager)m_IdentManager).Context.IdentManagerRoot;

            // A root that is not an IdentContainer has no fixed index link collections, which
            // counts as consistent.
            if (!identContainer.IsTypeOf(IdentContainerData.FullName))
            {
                // No IdentContainer no FILCs
                return true;
            }

            using (var col = identContainer.GetLinkedObjects(
                IdentContainerData.GlobalConstDataToTagData))
            {
                // Each relation uses &= rather than stopping early, so all four collections are
                // always checked and logged.
                success &= logic.CheckFixedIndexLinkCollection(
                    col, relationAndUseCounts[RelationIdentifier.TagConstantFolderAndTags], "IdentContainer->TagConstants");
            }

            using (var col = identContainer.GetLinkedObjects(
                IdentContainerData.SimpleAccessDataToTagData))
            {
                success &= logic.CheckFixedIndexLinkCollection(
                    col, relationAndUseCounts[RelationIdentifier.TagFolderAndTags], "IdentContainer->Tags");
            }

            using (var col = identContainer.GetLinkedObjects(
                IdentContainerData.InstructionToInstrProxy))
            {
                success &= logic.CheckFixedIndexLinkCollection(
                    col, relationAndUseCounts[RelationIdentifier.LoadFolderAndIECPLInstructionProxies], "IdentContainer->Folder2IECPLInstructionProxyData");
            }

            using (var col = identContainer.GetLinkedObjects(
                IdentContainerData.TypeOperandToProgramObj))
            {
                success &= logic.CheckFixedIndexLinkCollection(
                    col, relationAndUseCounts[RelationIdentifier.BlockFoldersAndBlock], "IdentContainer->Blocks");
            }

            // The meta check runs last and takes the only use of repair; the four collection
            // checks above never repair.
            success &= this.CheckFILCMeta(repair);

            return success;
        }

        /// <summary>
        /// Checks the meta state of the FILC
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if everything is consistent, otherwise <c>false</c></returns>
        public bool CheckFILCMeta(bool repair)
        {
            // Every error from the storage manager is logged; the result depends on HasErrors, not
            // on how many strings were returned.
            var checkResult = ((BaseIdentManager)m_IdentManager).StorageManager.CheckDataConsistency();
            foreach (string error in checkResult)
            {
                this.ConsistencyLogger.LogCheckError_InconsistentMeta("FILC", error);
            }

            return !checkResult.HasErrors;
        }

        /// <summary>
        /// Prepares a indexed collection of all IM-Idents which contains all unresolved AWL/LAD/InterfaceAccess
        /// </summary>
        /// <returns>Indexed collection of IM-Idents</returns>
        public IDictionary<int, IdentCheckResult> PrepareConsistencyCheck_CheckIdents()
        {
            // ToDictionary throws if two results share a RefId, so each ident may appear at most
            // once.
            return m_IdentManager.CheckIdents().ToDictionary(result => result.RefId);
        }

        /// <summary>
        /// Checks and repairs Data of GlobalAccess, which is inconsistent to the corresponding tag or Dint in the database
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all unresolved AWL/LAD/InterfaceAccess</param>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="relevantChecks">Specifies on which checks the tests should be execute</param>
        /// <returns><c>true</c> if no losses in referenced DBs are detected, otherwise <c>false</c></returns>
        public bool CheckAndRepairGlobalAccessData(
            IDictionary<int, IdentCheckResult> checkResult,
            bool repair,
            GlobalAccessConsistencyChecks relevantChecks)
        {
            // Unlike CheckAndRepairInterfaceAccessData, the null test comes before any work, so a
            // null result set always throws.
            if (checkResult == null)
            {
                throw new ArgumentNullException(nameof(checkResult));
            }

            // The target info from the context business logic is preferred; the context object is
            // consulted only when that cast yields no PLC.
            var plcInfo =
                ((ITargetInfoProvider)this.m_IdentManager.ExternalContext.ContextBL)?.PLC
                ?? IecplUtilities.GetTargetInfo(this.m_IdentManager.ExternalContext.ContextObject);

            // Classic PLCs have no global accesses to check, so they always count as consistent.
            if (plcInfo.IsClassicPLC)
            {
                // Global accesses are only supported by S7-1500 since V13
                return true;
            }

            bool success = true;

            // get all IDepDBBlocks (one IDepDBBlock contains the information about each timestamp change in every program container)
            var depBlockIdents = m_IdentManager.GetIdentsByType(
                typeof(DOLInternal.Ident.IDepDBBlock), false);

            foreach (DepDBBlock depDBIdent in depBlockIdents)
            {
                // Computed once per DepDB ident because the member data check below is skipped for
                // all of its global accesses when the offset was lost in a device upgrade.
                bool stateNoOffsetAvailable = this.IsStateNoOffsetAvailable(depDBIdent);

                // check timestamp of check library (used PCON for shutDown, thus we have to detect, if we are there)
                // and timestamp of block where the GA is used by the client container (usage check)
                var block = depDBIdent.GetBlock();
                // Global accesses are checked only for a block that exists, is not a TRef and is
                // not an out-of-date instance DB; otherwise all its dependent idents are skipped,
                // including the bit size check.
                if (block != null && !block.IsTRef && IsOutOfDateInstanceDb(block) == false)
                {
                    foreach (int id in depDBIdent.IdentRefIDs_ThatAreDependendOn_ThisIdent)
                    {
                        // Ids that no longer resolve to an ident yield null and are skipped. The
                        // cast assumes every dependent ident is a GlobalAccess.
                        var gaIdent = (GlobalAccess)m_IdentManager.Get(id);
                        if (gaIdent != null)
                        {
                            // The bit size check runs even for idents still listed as unresolved
                            // in checkResult; only the member and RID checks below depend on
                            // resolution.
                            if (relevantChecks.HasFlag(GlobalAccessConsistencyChecks.AccessModifierBitSize))
                            {
                                success &= this.CheckAndRepairAccessModifierBitSize(gaIdent, repair);
                            }

                            // we don't need to do the check for idents that have been resolved already
                            if (!checkResult.ContainsKey(id))
                            {
                                IMember member = gaIdent.GetMember();
                                // A member that cannot be found is not reported here; both
                                // member-based checks are simply skipped.
                                if (member != null)
                                {
                                    if (relevantChecks.HasFlag(GlobalAccessConsistencyChecks.MemberData) &&
                                        !stateNoOffsetAvailable)
                                    {
                                        success &= this.CheckAndRepairByteBoolData(gaIdent, member, repair);
                                    }

                                    if (relevantChecks.HasFlag(GlobalAccessConsistencyChecks.RidData))
                                    {
                                        success &= this.CheckAndRepairRidData(gaIdent, member, repair);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Idents on .db blocks with a newer timestamp -> can be updated by PCON). If the IDepDBBlocks are dirty due to instance db timestamps,
        /// PCON will call this check in that case, we have to ignore these instance db, even though their source was already deleted,
        /// and so solveXREF wouldn't be able to detect the proper timestamp at the moment.
        /// Rule: If the modification timestamp of a global instance DB is newer than the one stored in the ident, we can skip the check.
        /// -> Changing the Dint references or the InstanceDataDBName inside an instanceDB will increase the interface timestamp.
        /// => Skip check if DB.Interface.TimeOfModification is after Ident.Timestamp
        /// PERFORMANCE HINT: potential performance hint, perf is not that bad caused by getting the block. The original intention is to avoid
        /// potential TRR blocks.
        /// </summary>
        /// <param name="block">instance DB ICoreObject</param>
        /// <returns>true in case of .db has changed since last check</returns>
        [SuppressMessage(
            "Siemens.Performance",
            "PEPerf0019:TagCheckGlobalInstanceDBFromObjectContext",
            Justification = "Performance is ok here, ignore this tag")]
        private static bool IsOutOfDateInstanceDb(ICoreObject block)
        {
            // only check for instance dbs
            ICoreObject sourceBlock = block?.GetSourceBlockOfIDB(true);
            // Blocks without a source block are not instance DBs and are never treated as out of
            // date, so their accesses are always checked.
            if (sourceBlock == null)
            {
                return false;
            }

            // only check for global instance dbs
            var timeOfModification = IecplUtilities.GetIECPLObject(block).TimeStamps;
            var sourceTimeOfModification = IecplUtilities.GetIECPLObject(sourceBlock).TimeStamps;

            // Any difference in interface modification time between the instance DB and its source
            // block counts as out of date, not only a newer one; the caller then skips every
            // global access of that block.
            return timeOfModification.InterfaceModified.Equals(sourceTimeOfModification.InterfaceModified) == false;
        }

        /// <summary>
        /// Checks and repairs the ByteBool- and ModifierFlags of InterfaceAccess Idents
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all unresolved AWL/LAD/InterfaceAccess</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if no losses in referenced member are detected, otherwise <c>false</c></returns>
        public bool CheckAndRepairInterfaceAccessData(
            IDictionary<int, IdentCheckResult> checkResult,
            bool repair)
        {
            bool success = true;
            var interfaceAccessIdents
                = m_IdentManager.GetIdentsByType(typeof(DOLExternal.Ident.IInterfaceAccess), false);

            foreach (InterfaceAccess interfaceAccess in interfaceAccessIdents)
            {
                // check only idents whose offset is still available
                if ((interfaceAccess.IdentState & DOLExternal.Ident.IdentStates.NoOffsetAvailableAfterDeviceUpgrade) == 0 &&
                    (interfaceAccess.TempIdentState & DOLExternal.Ident.IdentStates.NoOffsetAvailableAfterDeviceUpgrade) == 0)
                {
                    // The null test sits inside the loop, so a null checkResult throws only when
                    // at least one interface access still has its offset; with none it returns
                    // true.
                    if (checkResult == null)
                    {
                        throw new ArgumentNullException(nameof(checkResult));
                    }

                    // we don't need to do the check for idents that have been already resolved
                    if (!checkResult.ContainsKey(interfaceAccess.RefId))
                    {
                        // The member is passed on even if null; handling of a missing member is
                        // left to CheckRepairByteBoolData.
                        IMember member = interfaceAccess.GetMember();
                        success &= this.CheckAndRepairByteBoolData(interfaceAccess, member, repair);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Checks and repairs the render behaviour check for idents
        /// </summary>
        /// <param name="indexedCheckResult">Indexed collection of IM-Idents which contains all unresolved idents</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if no losses in referenced member are detected, otherwise <c>false</c></returns>
        public bool CheckAndRepairAccessObjectType(IDictionary<int, IdentCheckResult> indexedCheckResult, bool repair)
        {
            // In check mode Check(true) both checks and logs; Repair is expected to do its own
            // checking.
            var logic = new CheckRepairAccessObjectType(this.IdentManager, this.ConsistencyLogger, indexedCheckResult);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Checks and repairs the Constant
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if no losses in referenced member are detected, otherwise <c>false</c></returns>
        public bool CheckRepairUCTypeOperands(bool repair)
        {
            var logic = new CheckRepairUCIdents(this.IdentManager, this.ConsistencyLogger);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Checks and repairs ParentSpecificStatements of Idents
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all unresolved idents</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if no losses in referenced member are detected, otherwise <c>false</c></returns>
        public bool CheckRepairParentSpecificStatement(IDictionary<int, IdentCheckResult> checkResult, bool repair)
        {
            var logic = new CheckRepairParentSpecificStatement(this.IdentManager, this.ConsistencyLogger, checkResult);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Checks existence of the AccessedArea
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all unresolved idents</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns>Returns true if all AccessedAreas are ok</returns>
        public bool CheckRepairAccessedArea(IDictionary<int, IdentCheckResult> checkResult, bool repair)
        {
            var logic = new CheckRepairAccessedArea(this.IdentManager, this.ConsistencyLogger, checkResult);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Analysis and repair AddressConstantValue
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="ignoreOldKhpBlocks">A flag to indicate to skip old KHP blocks (<see cref="CheckRepairAddressOffset"/>)</param>
        /// <returns>Returns true if all AddressConstantValues are ok</returns>
        public bool CheckAndRepairAddressConstantValue(bool repair, bool ignoreOldKhpBlocks)
        {
            // ignoreOldKhpBlocks is passed through unchanged to both check and repair.
            var logic = new CheckRepairAddressOffset(this.m_IdentManager, this.ConsistencyLogger);
            if (!repair)
            {
                // CheckResult
                return logic.Check(ignoreOldKhpBlocks);
            }

            return logic.Repair(ignoreOldKhpBlocks);
        }

        /// <summary>
        /// Sets block out-of-date
        /// </summary>
        /// <param name="iecplObject">The iecpl object to be modified</param>
        /// <param name="workingContext">The working context</param>
        /// <param name="includeEncryptedKHPs">A flag to indicate if encrypted knowHow protected blocks should be processed</param>
        /// <returns><see langword="true"/> if operation was successful, otherwise <see langword="false"/></returns>
        public bool SetBlockOutOfDate(IIECPLObject iecplObject, IWorkingContext workingContext, bool includeEncryptedKHPs)
        {
            // The non-short-circuit | evaluates both null tests; either null yields false without
            // touching the object.
            if (iecplObject == null | workingContext == null)
            {
                return false;
            }

            // Factory tooling and the cache builder never get blocks marked out of date; false
            // tells the caller nothing was changed.
            if (workingContext.WorkingContextEnvironment ==
                WorkingContextEnvironment.VBEApplication ||
                workingContext.WorkingContextEnvironment ==
                WorkingContextEnvironment.FactoryCacheBuilder)
            {
                // Task PLCLangE-1444, PLCLangE-2087: no consitency-check during Factory-Tool or FactoryCacheBuilder
                // PCT shutdown region
                return false;

                // PCT shutdown region end
            }

            // An encrypted, active know-how-protected block is left alone unless the caller opts
            // in; every repair path in this class passes true, so only external callers can skip
            // such blocks.
            if (!includeEncryptedKHPs && iecplObject.IsKnowHowProtected && iecplObject.IsKnowHowProtectionActive(false))
            {
                // The iecpl object is encrypted KHP and we should not handle them here (consistency check)
                return false;
            }

            // Know-how-protected blocks older than V13 SP1 are never marked out of date, even with
            // includeEncryptedKHPs set, because doing so for a block in a client program container
            // loses its IECPL object. The method then reports false, although the repair itself
            // has already been applied.
            if (KhpBlockUtilities.IsSmallerV13SP1KHPBlock(iecplObject as IBlock))
            {
                // Task PLCLangE-3396 V13SP1 no longer supports known how protection, therefore currently KHP blocks today
                // smaller than V13SP1 are pretented as normal blocks and consistency check repairs such blocks via setting it out of date
                // But setting block which are part of an client program container to out of date, leads to a COA and the IECPLObject will be
                // missing.
                return false;
            }

            // set out of date so blocks get recompiled on next build
            iecplObject.CurrentChangeState = ChangeState.OutOfDate;

            return true;
        }

        /// <summary>
        /// Policy: Repairs the count of MetaCache.DecompiledDataDepDBRefs  -> Checks and repairs the correct DBRef Relations of AuBDBBlock.TAData
        /// Policy: Repairs the references of the global access idents to their dependend block
        /// </summary>
        /// <param name="identManager">current ident manager</param>
        /// <param name="repair">repair during check step or not</param>
        /// <returns>returns <c>success</c>, <c>true</c> or <c>false</c></returns>
        public bool CheckAndRepairGlobalAccessDepDbRelation(DOLInternal.Workflow.IIdentManager identManager, bool repair)
        {
            var logic = new CheckRepairGlobalAccessDepDbRelation(this.ConsistencyLogger);
            return logic.CheckAndRepairGlobalAccessDepDbRelation(identManager, repair);
        }

        /// <summary>
        /// Policy: Checks and repairs the correct DBRef Relations of AuBDBBlock.TAData
        /// </summary>
        /// <param name="identManager">current ident manager</param>
        /// <param name="repair">repair during check step or not</param>
        /// <returns>returns <c>true</c> or <c>false</c></returns>
        public bool CheckAndRepairDBBlockIdentState(DOLInternal.Workflow.IIdentManager identManager, bool repair)
        {
            var logic = new CheckRepairDBBlockIdentState(this.ConsistencyLogger);
            return logic.CheckAndRepairDBBlockIdentState(identManager, repair);
        }

        /// <summary>
        /// Analysis and repair for the TypeName of a TypeOperandIdent.
        /// </summary>
        /// <param name="checkResult">Indexed collection of IM-Idents which contains all unresolved idents</param>
        /// <param name="repair">repair during check step or not</param>
        /// <param name="identManager">current ident manager</param>
        /// <returns>returns <c>true</c> or <c>false</c></returns>
        public bool CheckAndRepairTypeOperandTypeName(IDictionary<int, IdentCheckResult> checkResult, DOLInternal.Workflow.IIdentManager identManager, bool repair)
        {
            // The identManager parameter is not used; the instance's own ident manager is passed
            // instead.
            var logic = new CheckRepairTypeOperandTypeName(this.IdentManager, this.ConsistencyLogger, checkResult);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Analysis and repair for a missing BlockLink of a DataType on a beforeV13 KnowHowProtected block containing AuB Ident(s)
        /// </summary>
        /// <param name="identManager">current ident manager</param>
        /// <param name="repair">repair during check step or not</param>
        /// <returns>returns <c>true</c> or <c>false</c></returns>
        public bool CheckAndRepairMissingDataTypeBlockLink(DOLInternal.Workflow.IIdentManager identManager, bool repair)
        {
            var logic = new CheckRepairMissingDataTypeBlockLink(this.ConsistencyLogger);
            if (!repair)
            {
                return logic.Check(identManager);
            }

            return logic.Repair(identManager);
        }

        /// <summary>
        /// Checks all instruction idents, first checks activity-wise whether all parameters of the called instruction are present.
        /// Second check individually whether all final template values of all instructions are present.
        /// </summary>
        /// <param name="identManager">current ident manager</param>
        /// <param name="repair">repair during check step or not</param>
        /// <returns>Returns true if no inconsistency is found</returns>
        public bool CheckAndRepairTemplateValuesOfInstruction(
            DOLInternal.Workflow.IIdentManager identManager,
            bool repair)
        {
            var logic =
                new CheckRepairTemplateValuesOfInstruction(identManager, this.ConsistencyLogger);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Policy: Checks for auds block missing external objects
        /// Policy: Target of poly types is deleted -> error -> no repair
        /// (There is no repair for this problem, because in this lost case (explicit) compilation is interrupted with error)
        /// However, domain services functionality provides the method FindAndReplaceMissingExternalObject() in ITaDbBlock to replace a missing
        /// external of a complex data type FB instance with an each newly created missing external
        /// </summary>
        /// <param name="coreObject">current IECPL block`s core object</param>
        /// <returns><c>true</c> is everything is consistent, otherwise <c>false</c></returns>
        public bool CheckMissingExternalObject(ICoreObject coreObject)
        {
            var logic = new CheckMissingExternalObject(this.ConsistencyLogger);
            return logic.Check(coreObject);
        }

        /// <summary>
        /// Analysis and repair for a dataType reference of a TA-DB in case the dataTpye isn't exists.
        /// </summary>
        /// <param name="identManager">current ident manager</param>
        /// <param name="repair">repair during check step or not</param>
        /// <returns>returns <c>true</c> or <c>false</c></returns>
        public bool CheckAndRepairAufDBBlockNotExistingDataTypeReference(DOLInternal.Workflow.IIdentManager identManager, bool repair)
        {
            var logic = new CheckRepairAufDbBlockNotExistingDataTypeReference(identManager, this.ConsistencyLogger);
            if (!repair)
            {
                // CheckResult
                return logic.Check(true);
            }

            return logic.Repair();
        }

        /// <summary>
        /// Checks and repairs one of the SimpleAccess (SA) checks. <see cref="SimpleAccessChecks"/>
        /// </summary>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="relevantChecks">Specifies which SA checks should be executed</param>
        /// <param name="executedDuringUpgrade">Executes the corresponding checks if the system is in an upgrade state</param>
        /// <returns><c>true</c> if data is consistent, otherwise <c>false</c></returns>
        private bool CheckAndRepairSimpleAccessDataInternal(
            bool repair,
            SimpleAccessChecks relevantChecks,
            bool executedDuringUpgrade = false)
        {
            ((BaseIdentManager)m_IdentManager).EnsureNotInReadOnlyMode();

            // Factory tooling and the cache builder skip all SimpleAccess checks and report
            // success.
            if (IdentManager.WorkingContext.WorkingContextEnvironment ==
                WorkingContextEnvironment.VBEApplication ||
                IdentManager.WorkingContext.WorkingContextEnvironment ==
                WorkingContextEnvironment.FactoryCacheBuilder)
            {
                // Task PLCLangE-1444, PLCLangE-2087: no consitency-check during Factory-Tool or FactoryCacheBuilder
                // PCT shutdown region
                return true;

                // PCT shutdown region end
            }

            bool success = true;
            foreach (SimpleAccess sa in m_IdentManager.GetIdentsByType(typeof(DOLExternal.Ident.ISimpleAccess), false))
            {
                ICoreObject tagRef = sa.TagRef;
                // Accesses whose tag is missing, deleted or a TRef are not checked and do not
                // affect the result.
                if (tagRef != null && !tagRef.IsDeleted && !tagRef.IsTRef)
                {
                    // tag -> check for inconsistency
                    var hookProvider = (IBaseIdentFactoryPrivate)m_IdentManager.IdentFactory;
                    IImTag imTag = ImTagFactory.GetImTag(
                        tagRef,
                        hookProvider.TagServiceSubsystem.GetSplTagService());
                    // A tag the factory cannot wrap is skipped silently.
                    if (imTag != null)
                    {
                        // Flags are tested with bit masks, so All runs the address check before
                        // the type check on the same tag.
                        if ((relevantChecks & SimpleAccessChecks.Address) != 0)
                        {
                            success &= this.CheckAndRepairSimpleAddress(sa, imTag, repair, executedDuringUpgrade);
                        }

                        if ((relevantChecks & SimpleAccessChecks.Type) != 0)
                        {
                            success &= this.CheckAndRepairSimpleAccessType(sa, imTag, repair, executedDuringUpgrade);
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Checks and repairs a single SimpleAccess address
        /// </summary>
        /// <param name="simpleAccIdent">SimpleAccess identity</param>
        /// <param name="imTag">Tag of this SimpleAccess</param>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="executeDuringUpgrade">Executes this check if the system is in an upgrade state</param>
        /// <returns><c>true</c> if the Address is consistent, otherwise <c>false</c></returns>
        private bool CheckAndRepairSimpleAddress(
            SimpleAccess simpleAccIdent,
            IImTag imTag,
            bool repair,
            bool executeDuringUpgrade)
        {
            bool success = true;
            var logic = new CheckRepairSimpleAddress(this.ConsistencyLogger, imTag);
            // Whether the check may run at all, including in an upgrade state, is decided by the
            // logic object; skipped accesses count as consistent.
            if (!logic.CanSimpleAddressCheckBeExecuted(simpleAccIdent, executeDuringUpgrade))
            {
                // Don't execute this check
                return true;
            }

            var identState = imTag.IsTagValid();
            // A tag with an invalid address or an invalid type cannot serve as reference, so the
            // access is left as is and counts as consistent.
            if (((identState & DOLExternal.Ident.IdentStates.InvalidAddrInvalid) != 0 || (identState & DOLExternal.Ident.IdentStates.InvalidTypeInvalid) != 0))
            {
                // Address or type invalid, ignore check
                return true;
            }

            if (logic.CheckForInconsistentAddressData(simpleAccIdent))
            {
                if (repair)
                {
                    // The repair and marking the block out of date share one transaction; success
                    // is logged after it closes.
                    using (m_IdentManager.OpenTransaction())
                    {
                        logic.Repair(simpleAccIdent);
                        var iecplObject =
                            IecplUtilities.GetIECPLObject(simpleAccIdent.IdentManagerPrivate.ExternalContext
                                .ContextObject);
                        this.SetBlockOutOfDate(
                            iecplObject,
                            simpleAccIdent.IdentManagerPrivate.WorkingContext,
                            true);
                    }

                    logic.LogRepairSuccess(simpleAccIdent.RefId);
                }
                else
                {
                    logic.LogCheckError(simpleAccIdent);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Checks and repairs a single SimpleAccess type
        /// </summary>
        /// <param name="simpleAccIdent">SimpleAccess identity</param>
        /// <param name="imTag">Tag of this SimpleAccess</param>
        /// <param name="repair">Repairs errors found</param>
        /// <param name="executedDuringUpgrade">Executes this check even in case the system is in update state</param>
        /// <returns><c>true</c> if the Type is consistent, otherwise <c>false</c></returns>
        private bool CheckAndRepairSimpleAccessType(
            SimpleAccess simpleAccIdent,
            IImTag imTag,
            bool repair,
            bool executedDuringUpgrade)
        {
            bool success = true;
            var logic = new CheckRepairSimpleAccessType(this.ConsistencyLogger, imTag);
            if (!logic.CanSimpleAccessTypeCheckBeExecuted(simpleAccIdent, executedDuringUpgrade))
            {
                // Don't execute this check
                return true;
            }

            var identState = imTag.IsTagValid();
            // Only an invalid type blocks the type check; an invalid address alone does not.
            if ((identState & DOLExternal.Ident.IdentStates.InvalidTypeInvalid) != 0)
            {
                // Invalid type, ignore check
                return true;
            }

            if (logic.CheckTypeData(simpleAccIdent))
            {
                if (repair)
                {
                    using (m_IdentManager.OpenTransaction())
                    {
                        logic.Repair(simpleAccIdent);
                        var iecplObject = IecplUtilities.GetIECPLObject(
                            simpleAccIdent.IdentManagerPrivate.ExternalContext.ContextObject);
                        this.SetBlockOutOfDate(
                            iecplObject,
                            simpleAccIdent.IdentManagerPrivate.WorkingContext,
                            true);
                    }

                    logic.LogRepairSuccess(simpleAccIdent);
                }
                else
                {
                    logic.LogCheckError(simpleAccIdent);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Checks, if the state of the dep db block has one of the "cut" state flags which means,
        /// that no access to the offset is available anymore.
        /// </summary>
        /// <param name="depDBIdent">The dep db ident to check the state for</param>
        /// <returns>Flag whether there is anymore access to the offset</returns>
        private bool IsStateNoOffsetAvailable(DepDBBlock depDBIdent)
        {
            // The flag may be in the stored state or the temporary state; either one means the
            // offset is gone.
            return depDBIdent.IdentState.HasFlag(DOLExternal.Ident.IdentStates.NoOffsetAvailableAfterDeviceUpgrade) ||
                depDBIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.NoOffsetAvailableAfterDeviceUpgrade);
        }

        /// <summary>
        /// Gets a collection of all Link Ids with their Usages
        /// </summary>
        /// <returns>The collection of all Link Ids with their usages</returns>
        private PEDictionary<RelationIdentifier, FixedIndexLinkCollectionUsages> GetIdentUsagesOfFixedIndexLinkCollections()
        {
            // All four relations are preset because CheckFixedIndexLinkCollections indexes each of
            // them, even when no ident uses it.
            var result = new PEDictionary<RelationIdentifier, FixedIndexLinkCollectionUsages>();
            result.Add(RelationIdentifier.TagConstantFolderAndTags, new FixedIndexLinkCollectionUsages());
            result.Add(RelationIdentifier.TagFolderAndTags, new FixedIndexLinkCollectionUsages());
            result.Add(RelationIdentifier.LoadFolderAndIECPLInstructionProxies, new FixedIndexLinkCollectionUsages());
            result.Add(RelationIdentifier.BlockFoldersAndBlock, new FixedIndexLinkCollectionUsages());

            foreach (var ident in m_IdentManager.GetIdentsByType(
                typeof(DOLExternal.Ident.IIdent), true))
            {
                // The cast assumes every ident implements IIdentPrivate. Idents without a valid
                // storage identifier or an external link are not counted.
                StorageIdentifier identSi = ((IIdentPrivate)ident).StorageIdentifier;
                if (identSi != null && identSi.IsValid && identSi.HasExternalLink)
                {
                    // An external link whose relation is not one of the four preset keys makes
                    // this indexer fail.
                    result[identSi.ExternalLinkId.Relation].AddUsageForIndex(identSi.ExternalLinkId.Index);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks and repairs ByteBool data of a container current member read at hardware compare time from the state internal database
        /// </summary>
        /// <param name="welratorStorage">The container ident holding the reference to a container and its current member to operate on</param>
        /// <param name="member">The current container member referred by the container ident</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if the ByteBool data of a container current member read at hardware compare time from the state internal database are consistent, otherwise <c>false</c></returns>
        private bool CheckAndRepairByteBoolData(
            SimaticStorage welratorStorage,
            IMember member,
            bool repair)
        {
            var logic = new CheckRepairByteBoolData(this.ConsistencyLogger);
            return logic.CheckAndRepair(welratorStorage, member, repair);
        }

        /// <summary>
        /// Checks and repairs rid data of a GlobalAccess
        /// </summary>
        /// <param name="gaIdent">The GlobalAccess ident holding the reference to a block and its current member to operate on</param>
        /// <param name="member">The current block member referred by the GlobalAccess ident</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if the Rid in the GlobalAccess ident is consistent, otherwise <c>false</c></returns>
        private bool CheckAndRepairRidData(GlobalAccess gaIdent, IMember member, bool repair)
        {
            bool success = true;
            var logic = new CheckRepairRidOfGlobalAccess(this.ConsistencyLogger);
            if (repair)
            {
                // In repair mode the check runs without logging (last argument false), and this
                // method still returns true even if the repair fails; only check mode reports
                // false.
                if (!logic.Check(gaIdent, member, false))
                {
                    using (m_IdentManager.OpenTransaction())
                    {
                        // The block is marked out of date only when the repair reports that it
                        // changed something.
                        if (logic.Repair(gaIdent, member))
                        {
                            var iecplObject = IecplUtilities.GetIECPLObject(
                                ((DOLExternal.Ident.IIdent)gaIdent).IdentManager.ExternalContext.ContextObject);
                            this.SetBlockOutOfDate(
                                iecplObject,
                                ((DOLInternal.Workflow.IBaseIdentManagerInternal)((DOLExternal.Ident.IIdent)gaIdent).IdentManager).WorkingContext,
                                true);
                        }
                    }
                }
            }
            else
            {
                success = logic.Check(gaIdent, member, true);
            }

            return success;
        }

        /// <summary>
        /// Checks and repairs bit size of AccessModifier of a GlobalAccess
        /// </summary>
        /// <param name="gaIdent">The GlobalAccess ident to operate on</param>
        /// <param name="repair">Repairs errors found</param>
        /// <returns><c>true</c> if the AccessModifier in the GlobalAccess is consistent, otherwise <c>false</c></returns>
        private bool CheckAndRepairAccessModifierBitSize(GlobalAccess gaIdent, bool repair)
        {
            var logic = new CheckRepairAccessModifierBitSize(this.ConsistencyLogger);
            return logic.CheckAndRepair(gaIdent, repair);
        }
    }
}
