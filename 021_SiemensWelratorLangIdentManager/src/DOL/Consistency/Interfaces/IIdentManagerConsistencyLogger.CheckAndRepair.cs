/*
 * Declares the logging contract used while ident data is checked and repaired for consistency,
 * plus a small contract for the access kind update. A caller can log an action message and get
 * back an ICheckConsistencyInfo node. It then passes that node as parentInfo to later messages or
 * to ReportSuccess, so their entries hang under it. Most findings have a LogCheckError_ method, or
 * in one case a LogCheckWarning_ method, and a matching LogRepairSuccess_ method. Four check
 * errors have no repair counterpart. The count and flag properties are read-only, so callers can
 * clear the counts only through ResetCounters.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces
{
    public interface IIdentManagerConsistencyLogger
    {
        bool HasErrors { get; }

        bool HasWarnings { get; }

        int ErrorCount { get; }

        int WarningCount { get; }

        /// <summary>
        /// Has the same node type that LogActionMessage returns, so it can be passed as parentInfo
        /// to attach entries at the top level.
        /// </summary>
        ICheckConsistencyInfo RootInfoObject { get; }

        /// <summary>
        /// Exposes the underlying ICheckConsistencyLogger from the PLC languages consistency
        /// namespace, for calls this contract does not declare.
        /// </summary>
        ICheckConsistencyLogger BaseLogger { get; }

        void ResetCounters();

        /// <summary>
        /// The parameters array may be empty when formatText has no placeholders. The returned node
        /// can be passed as parentInfo to nest further messages under this one.
        /// </summary>
        ICheckConsistencyInfo LogActionMessage(ICheckConsistencyInfo parentInfo, string formatText, params object[] parameters);

        /// <summary>
        /// Overload without a parentInfo argument; where its entry is attached is left to the
        /// implementation.
        /// </summary>
        ICheckConsistencyInfo LogActionMessage(string formatText, params object[] parameters);

        /// <summary>
        /// parentInfo defaults to null, so ReportSuccess() with no argument compiles. Passing the
        /// node returned by LogActionMessage ties the success to that action.
        /// </summary>
        void ReportSuccess(ICheckConsistencyInfo parentInfo = null);

        /// <summary>
        /// Takes the ident object itself, while most pairs below take ref ids and strings.
        /// </summary>
        void LogCheckError_StructuredTagAccessWithWrongRid(IStructuredTagAccess ident);

        void LogRepairSuccess_StructuredTagAccessWithWrongRid(IStructuredTagAccess ident);

        void LogCheckError_StructuredTagAccessWithWrongIdentName(IStructuredTagAccess ident);

        void LogRepairSuccess_StructuredTagAccessWithWrongIdentName(IStructuredTagAccess ident);

        /// <summary>
        /// The check and the repair take the same arguments in the same order: ref id, then current
        /// value, then new value.
        /// </summary>
        void LogCheckError_WelratorStorageRid(int identRefId, string currentValue, string newValue);

        void LogRepairSuccess_WelratorStorageRid(int identRefId, string currentValue, string newValue);

        void LogCheckError_WelratorStorage_AccessObjectTypeName(int identRefId, string identDisplayName, string currentValue, string newValue);

        void LogRepairSuccess_WelratorStorage_AccessObjectTypeName(int identRefId, string identDisplayName, string currentValue, string newValue);

        void LogCheckError_WelratorStorage_AccessObjectRid(int identRefId, string actualRid, string expectedRid);

        void LogRepairSuccess_WelratorStorage_AccessObjectRid(int identRefId, string actualRid, string expectedRid);

        void LogCheckError_DebDbWithWrongInternalReference(int debDbIdentRefId, int internalReferenceIdentRefId);

        void LogRepairSuccess_DebDbWithWrongInternalReference(int debDbIdentRefId, int internalReferenceIdentRefId);

        void LogCheckError_UCTypeOperand_NameExists(int identRefId);

        void LogRepairSuccess_UCTypeOperand_NameExists(int identRefId);

        void LogCheckError_UCTypeOperand_LinkExists(int identRefId);

        void LogRepairSuccess_UCTypeOperand_LinkExists(int identRefId);

        void LogCheckError_ParentSpecificStatement(int identRefId, string identType, string currentValue, string newValue);

        void LogRepairSuccess_ParentSpecificStatement(int identRefId, string identType, string currentValue, string newValue);

        void LogCheckError_AccessedArea(int identRefId, string identType, string currentValue, string expectedValue);

        /// <summary>
        /// The parameter order differs from the check above. The check passes currentValue then
        /// expectedValue, and the repair passes newValue then oldValue, so the expected value comes
        /// first in both calls.
        /// </summary>
        void LogRepairSuccess_AccessedArea(int identRefId, string identType, string newValue, string oldValue);

        void LogCheckError_InterfaceAccessOfTypeLibraryWithWrongIdPath(int refIdOfIdent, string idPath, string namePath);

        void LogRepairSuccess_InterfaceAccessOfTypeLibraryWithWrongIdPath(int refIdOfIdent, string idPath, string namePath);

        void LogCheckError_AddressWrongConstantValue(string display, int refId, string oldFormat, string oldFormatFlags, string oldValue, string newFormat, string newFormatFlags, string newValue);

        void LogRepairSuccess_AddressWrongConstantValue(string display, int refId, string oldFormat, string oldFormatFlags, string oldValue, string newFormat, string newFormatFlags, string newValue);

        void LogCheckError_GlobalAccess_MissingDepDB(int depDBRefId, string gaDisplay, int gaRefId);

        /// <summary>
        /// Takes more data than the check, in another order. The check passes depDBRefId,
        /// gaDisplay, gaRefId, while the repair passes the global access display and id first and
        /// then a depDB display and id.
        /// </summary>
        void LogRepairSuccess_GlobalAccess_MissingDepDB(string gaDisplay, int gaRefId, string depDBDisplay, int depDBRefId);

        /// <summary>
        /// Check error with no LogRepairSuccess_ counterpart in this contract.
        /// </summary>
        void LogCheckError_GlobalAccess_MissingDepDBAndAccessObjects(string gaDisplay, int gaRefId);

        void LogCheckError_GlobalAccess_MissingInternalReferenceOfDepDbBlock(int depDbRefId, int gaRefId);

        void LogRepairSuccess_GlobalAccess_MissingInternalReferenceOfDepDbBlock(int depDbRefId, int gaRefId);

        void LogCheckError_GlobalAccess_WrongOffset(int globalAccessRefId, string DbMemberName, uint DbMemberOffset, uint globalAccessOffset);

        /// <summary>
        /// Takes only the ref id and two offsets, without the member name that the check passes.
        /// </summary>
        void LogRepairSuccess_GlobalAccess_WrongOffset(int globalAccessRefId, uint oldOffset, uint newOffset);

        /// <summary>
        /// No LogRepairSuccess_ counterpart in this contract.
        /// </summary>
        void LogCheckError_InternalReferences_MissingIdent(string identType, string identName, int identRefId, string refIdentType, int refIdentRefId);

        void LogCheckError_InternalReferences_Missing_GlobalAccessRefID(string identName, int identRefId, string refIdentName, int refIdentRefId);

        /// <summary>
        /// The ident group and the referenced-ident group are swapped compared with the check:
        /// refIdentName and refIdentRefId come first here.
        /// </summary>
        void LogRepairSuccess_InternalReferences_Missing_GlobalAccessRefID(string refIdentName, int refIdentRefId, string identName, int identRefId);

        void LogCheckError_ObsoleteInternalBackReference(string identName, int identRefId, int obsoleteBackReference);

        void LogRepairSuccess_ObsoleteInternalBackReference(string identName, int identRefId, int obsoleteBackReference);

        void LogCheckError_AufDbBlock_NoExistingDataTypeReferenceIdent(int aufDbRefId, int dataTypeReferenceRefId);

        /// <summary>
        /// Adds an int newValue to the two ids that the check passes.
        /// </summary>
        void LogRepairSuccess_AufDbBlock_NoExistingDataTypeReferenceIdent(int aufDbRefId, int dataTypeReferenceRefId, int newValue);

        void LogCheckError_AccessKindOfIndexIdents(string detail);

        void LogRepairSuccess_AccessKindOfIndexIdents(string detail);

        void LogCheckError_SymbolInformationRequested(int currentSymbolInformationRequested, int symbolInformationRequestedOnBlock);

        void LogRepairSuccess_SymbolInformationRequested(int currentSymbolInformationRequested, int symbolInformationRequestedOnBlock);

        void LogCheckError_SymbolInformationPath(int currentSymbolInformationPath, int symbolInformationPathOnBlock);

        void LogRepairSuccess_SymbolInformationPath(int currentSymbolInformationPath, int symbolInformationPathOnBlock);

        void LogCheckError_MultipleBlockInterfaceInfo(int originalRefId, int multipleRefId, string originalDisplay, int typeOperandRefId);

        /// <summary>
        /// Takes a different set of ids from the check, namely oldRef, the type operand ref id and
        /// mergedRefId, and no display string.
        /// </summary>
        void LogRepairSuccess_MultipleBlockInterfaceInfo(int oldRef, int typeOperandRefId, int mergedRefId);

        /// <summary>
        /// No repair counterpart; it takes the same parameters as
        /// LogCheckError_MultipleBlockInterfaceInfo.
        /// </summary>
        void LogCheckError_MultipleBlockInterfaceInfoInsideKHPBlock(int originalRefId, int multipleRefId, string originalDisplay, int typeOperandRefId);

        void LogCheckError_BlockInterfaceInfoWithWrongIdPath(string invalidBlockParam, string invalidIdPath, int blockInterfaceInfoRefId, string typeOperandName, int typeOperandRefId);

        /// <summary>
        /// This repair name drops the "With" of its check method, and it takes neither the
        /// parameter string nor the path string.
        /// </summary>
        void LogRepairSuccess_BlockInterfaceInfoWrongIdPath(int blockInterfaceInfoRefId, string typeOperandName, int typeOperandRefId);

        void LogCheckError_XRef_RedundantXRef(string identDisplay, int identRefId, int netId, int uid);

        void LogRepairSuccess_XRef_RedundantXRef(string identDisplay, int identRefId, int netId, int uid);

        /// <summary>
        /// The only LogCheckWarning_ method here; like the errors, it has a LogRepairSuccess_
        /// partner with identical parameters.
        /// </summary>
        void LogCheckWarning_XRef_ReservedUid(string identDisplay, int identRefId, int netId, int uid);

        void LogRepairSuccess_XRef_ReservedUid(string identDisplay, int identRefId, int netId, int uid);

        void LogCheckError_XRef_MissingXRefOfRefIdent(string identType, string identName, int identRefId, string refIdentType, string refIdentName, int refIdentRefId, int netId, int uid);

        /// <summary>
        /// Swaps the ident group and the referenced-ident group relative to the check, while netId
        /// and uid stay last.
        /// </summary>
        void LogRepairSuccess_XRef_MissingXRefOfRefIdent(string refIdentType, string refIdentName, int refIdentRefId, string identType, string identName, int identRefId, int netId, int uid);

        void LogCheckError_XRef_InvalidDepDBXRef(string identName, int identRefId, int netId, int uid);

        void LogRepairSuccess_XRef_InvalidDepDBXRef(string identName, int identRefId, int netId, int uid);

        void LogCheckError_AccessModifier_BitSize(string identName, int identRefId, string accessModifier, uint identBitSize);

        void LogRepairSuccess_AccessModifier_BitSize(string identName, int identRefId, string accessModifier, uint identBitSize);

        void LogCheckError_IdentData_IsByteBool(string identType, int identRefId, bool memberIsByteBool, bool identIsByteBool, uint identBitSize);

        void LogRepairSuccess_IdentData_IsByteBool(string identType, int identRefId, bool memberIsByteBool, bool identIsByteBool, uint identBitSize);

        void LogCheckError_SimpleAccessData_Type(int identRefId, string tagName, string tagType, string identType);

        void LogRepairSuccess_SimpleAccessData_Type(int identRefId, string tagName, string tagType, string identType);

        void LogCheckError_SimpleAccessData_Address(int identRefId, string tagName, string tagAddress, string identAddress);

        /// <summary>
        /// Takes only the ref id, although the check passes the tag name and both addresses.
        /// </summary>
        void LogRepairSuccess_SimpleAccessData_Address(int identRefId);

        void LogCheckError_InstructionUsageMissingXref(int refId, int netId, int UId);

        void LogRepairSuccess_InstructionUsageMissingXref(int refId, int netId, int UId);

        void LogCheckError_InstructionUsageMissingUsage(int refId, int netId, int UId);

        void LogRepairSuccess_InstructionUsageMissingUsage(int refId, int netId, int UId);

        /// <summary>
        /// For this pair and the DataTypeBlock pair below, the repair method is declared before its
        /// check.
        /// </summary>
        void LogRepairSuccess_DBBlock_SharedDBHasInstanceDBSpecificState(string display, int identRefId);

        void LogCheckError_DBBlock_SharedDBHasInstanceDBSpecificState(string display, int identRefId);

        void LogRepairSuccess_DataTypeBlock_HasNoLinkToBlock(string display, int identRefId);

        void LogCheckError_DataTypeBlock_HasNoLinkToBlock(string display, int identRefId);

        /// <summary>
        /// No LogRepairSuccess_ counterpart in this contract.
        /// </summary>
        void LogCheckError_FixedIndexLinkCollection_HasNoLinkToBlock(int identRefId);

        void LogCheckError_TypeOperand_InvalidTypeName(int identRefId, string identType, string currentValue, string newValue);

        void LogRepairSuccess_TypeOperand_InvalidTypeName(int identRefId, string identType, string currentValue, string newValue);

        /// <summary>
        /// Identified by a container id string and a guid string rather than by an int ref id like
        /// most checks.
        /// </summary>
        void LogCheckError_IdentDataContainer_DuplicateContextProviderGuid(string identContainerId, string contextProviderGuid);

        void LogRepairSuccess_IdentDataContainer_DuplicateContextProviderGuid(string identContainerId, string contextProviderGuid);
    }

    /// <summary>
    /// Separate contract that gives the access kind update every ident tree and a way to pass
    /// cross-reference changes back.
    /// </summary>
    public interface IIdentManagerForAccessKindUpdate
    {
        /// <summary>
        /// Returns a list, so callers can count the trees and index into them.
        /// </summary>
        IList<IdentTreeForAccessKindUpdate> GetAllTrees();

        /// <summary>
        /// Takes any enumerable of update infos, so a whole batch goes in one call.
        /// </summary>
        void UpdateXRef(IEnumerable<IdentXRefUpdateInfo> identXRefUpdateInfos);
    }
}
