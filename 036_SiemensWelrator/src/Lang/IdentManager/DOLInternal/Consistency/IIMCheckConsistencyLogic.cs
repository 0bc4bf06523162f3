namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Consistency;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

    /// <summary>
    ///     <para>Provides methods to check for invalid slice references of IM (IdentManager).</para>
    ///     <para>Do not use any writer mode for methods. Use just "Call".</para>
    /// </summary>    
    public interface IIMCheckConsistencyLogic {
        /// <summary>
        /// Checks and repairs xref locations of idents.
        /// </summary>
        /// <param name="repair">flag if to repair or not</param>
        /// <returns>repair information</returns>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairXRefLocations(bool repair);

        /// <summary>
        ///     <para>Checks if there are any InternalLocation in XRefLocations of idents which are using reserved UIDs.</para>
        /// </summary>
        /// <returns>repair information</returns>
        [ReaderMode_CallAllowed]
        bool CheckForReservedUIDsInXRefLocations();

        /// <summary>
        /// Pass repair false to report only; true also writes corrections.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairXRefsOfInternalReferences(bool repair);

        /// <summary>
        /// Checks and repairs inconsistency in address constant values like abs offset and L offset.
        /// </summary>
        /// <param name="repair">flag to indicate whether to be repaired.</param>
        /// <param name="ignoreOldKhpBlocks">
        /// flag to decide whether checks has to yield that are ok,
        /// for detailed explanation on ignore have a look at the documentation.
        /// THE FLAG HAS TO BE CHECKED REGULARLY
        /// </param>
        /// <returns>repair information</returns>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairAddressConstantValue(bool repair, bool ignoreOldKhpBlocks);

        /// <summary>
        /// Checks idents for invalid duplicate XRefLocations.
        /// </summary>
        /// <param name="repair">Flag to decide whether invalid duplicates shall be removed from ident containers.</param>
        /// <returns>repair information</returns>
        [ReaderMode_CallAllowed]
        bool CheckForRedundantXRefLocations(bool repair);

        /// <summary>
        /// Checks the simple access idents data for invalid values and infers valid ones wherever possible.
        /// </summary>
        /// <param name="repair">The flag to decide whether the corrected values shall be written to the idents.</param>
        /// <param name="executeDuringUpgrade">
        /// The flag to decide whether the check is executed during the project upgrade. 
        /// Should be <c>false</c> in all situations but the upgrade.
        /// </param>
        /// <returns>repair information</returns>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairSimpleAccessData(bool repair, bool executeDuringUpgrade = false);

        /// <summary>
        /// Narrower step of the simple access check, covering only address values.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairSimpleAddressData(bool repair);

        /// <summary>
        /// The flag marks a run during project upgrade, as for CheckAndRepairSimpleAccessData.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairSimpleAccessTypeData(bool repair, bool executedDuringUpgrade);

        /// <summary>
        /// Checks the fixed index link collections; repair false means check only.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckFixedIndexLinkCollections(bool repair);

        /// <summary>
        /// Checks the metadata belonging to the fixed index link collections.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckFILCMeta(bool repair);

        /// <summary>
        /// Builds the indexed check result that the following checks taking a checkResult
        /// dictionary expect, so call it first and pass the same dictionary on.
        /// </summary>
        [ReaderMode_CallAllowed]
        IDictionary<int, IdentCheckResult> PrepareConsistencyCheck_CheckIdents();

        /// <summary>
        /// The typeOfCheck value selects which global access checks run.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairGlobalAccessData(IDictionary<int, IdentCheckResult> checkResult, bool repair, GlobalAccessConsistencyChecks typeOfCheck);

        /// <summary>
        /// Uses the prepared checkResult from PrepareConsistencyCheck_CheckIdents.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairGlobalAccessWrongOffset(IDictionary<int, IdentCheckResult> checkResult, bool repair);

        /// <summary>
        /// Returns an IMResult rather than a bool, unlike the sibling checks.
        /// </summary>
        [ReaderMode_CallAllowed]
        IMResult CheckAndRepairMultipleBlockInterfaceInfoIdents(IDictionary<int, IdentCheckResult> checkResult, bool repair);

        /// <summary>
        /// Reads the prepared check result to find block interface info idents whose id path is
        /// wrong.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairBlockInterfaceInfoIdentsWrongIdPath(IDictionary<int, IdentCheckResult> checkResult, bool repair);

        /// <summary>
        /// Interface access counterpart to the global access data check.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairInterfaceAccessData(IDictionary<int, IdentCheckResult> checkResult, bool repair);

        /// <summary>
        /// Checks the type of simple access and interface access idents.
        /// <para>When the usage of a parameter is wrong, it would be changed to a simple access ident: #equ-1-1-1-1-2.</para>
        /// <para>When the usage of a structure is wrong, it would be changed to a storage-ident: REQUEST_STRING_S.RLO.</para>
        /// </summary>
        /// <param name="indexedCheckResult">Indexed check result for a given context object.</param>
        /// <param name="repair">Parameter to force a check without rapair functionality.</param>
        /// <returns>Returns if the ident contaier was repaired.</returns>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairAccessObjectType(IDictionary<int, IdentCheckResult> indexedCheckResult, bool repair);

        /// <summary>
        /// No prepared check result is needed for this check.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckRepairUCTypeOperands(bool repair);

        /// <summary>
        /// Uses the prepared check result to check parent specific statements.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckRepairParentSpecificStatement(IDictionary<int, IdentCheckResult> checkResult, bool repair);

        /// <summary>
        /// Uses the prepared check result to check the accessed area of idents.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckRepairAccessedArea(IDictionary<int, IdentCheckResult> checkResult, bool repair);

        /// <summary>
        /// Unlike the other members, this is not callable in reader mode because it marks a block
        /// out of date.
        /// </summary>
        [ReaderMode_NoAllowed]
        bool SetBlockOutOfDate( Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject, Automation.Basics.IWorkingContext workingContext, bool includeEncryptedKHPs );

        /// <summary>
        /// These checks take the ident manager explicitly instead of a prepared check result.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairGlobalAccessDepDbRelation( DOLInternal.Workflow.IIdentManager identManager, bool repair );

        [ReaderMode_CallAllowed]
        bool CheckAndRepairDBBlockIdentState( DOLInternal.Workflow.IIdentManager identManager, bool repair );

        [ReaderMode_CallAllowed]
        bool CheckAndRepairMissingDataTypeBlockLink( DOLInternal.Workflow.IIdentManager identManager, bool repair ); 

        [ReaderMode_CallAllowed]
        bool CheckAndRepairTemplateValuesOfInstruction( DOLInternal.Workflow.IIdentManager identManager, bool repair ); 
    
        /// <summary>
        /// Reports whether the external object referenced for this core object is missing; it has
        /// no repair mode.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckMissingExternalObject( Siemens.Automation.ObjectFrame.ICoreObject coreObject );

        [ReaderMode_CallAllowed]
        bool CheckAndRepairAufDBBlockNotExistingDataTypeReference( DOLInternal.Workflow.IIdentManager identManager, bool repair );
        
        /// <summary>
        /// Needs both the prepared check result and the ident manager.
        /// </summary>
        [ReaderMode_CallAllowed]
        bool CheckAndRepairTypeOperandTypeName(IDictionary<int, IdentCheckResult> checkResult, DOLInternal.Workflow.IIdentManager identManager, bool repair);
    }
}
