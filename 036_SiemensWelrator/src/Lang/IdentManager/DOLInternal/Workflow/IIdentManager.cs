#region Using directives
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using System;
using System.Collections.Generic;
#endregion
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

/// <summary>
/// Interface for use by FW coders, refIdent clients and IL internal.
/// In addition to authorizations of IBaseIdentManager
/// </summary>
public interface IIdentManager : IBaseIdentManagerInternal, IIdentManagerExternal, IServiceProvider, ICompileIdentManagerInternalBase
{
    /// <summary>
    /// IdentFactory
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "GET_IdentFactory",
        UseCaseDescription = "As a client I want to use a factory to create references of program objects.",
        Requirement = "Handling_ProgramObjectsReferences",
        RequirementDescription = "Handling of program objects references.")]
    IIdentFactoryInternal IdentFactory { get; }

    /// <summary>
    /// Xml export and import functionality for program object references.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_XmlExportImport",
        UseCaseDescription = "As a client I want functinality to handle xml export and import references of program objects.",
        Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences",
        RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
    IIdentManagerExportImportInternal XmlExportImport { get; }

    /// <summary> 
    /// Get the IdentManager reference for a given identfier name in the given scope.
    /// </summary>
    /// <param name="identName">Ident name to look for.</param>
    /// <param name="scope">Search scope.</param>
    /// <param name="decorateName">Specifies whether symbols are decorated (using quotes and underscores).</param>
    /// <param name="searchMode">Specifies whether the searched ident has to exist in the context of the current block ident or ins system ident or both.</param>
    /// <returns>RefId if ident was found - return -1 if it was not found. </returns>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "FindProgramObjectReferenceByName",
        UseCaseDescription = "As a client I want to find a program object reference by name.",
        Requirement = "FindProgramObjectReference",
        RequirementDescription = "Find a program object reference.")]
    int FindIdentByName(string identName, OperandScope scope, bool decorateName, IdentSearchMode searchMode);

    /// <summary>
    /// To be called from IDE to find an ident by a structure path
    /// </summary>
    /// <param name="structurePath">The structure path as array of path elements.</param>
    /// <param name="scope">Scope of the owner block of the structure path.</param>
    /// <param name="modifier">Access modifier.</param>
    /// <param name="searchForTemp">Specifies whether temporary ident is searched.</param>
    /// <param name="simpleAccessModifier">Access modifier for internal use.</param>
    /// <returns>The ident found by the gicen structure path or null.</returns>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "FindProgramObjectReference_ByStructurePath",
        UseCaseDescription = "As a client I want to find a program object reference by structurepath.",
        Requirement = "FindProgramObjectReference",
        RequirementDescription = "Find a program object reference.")]
    IIdent FindIdentByStructurePath(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None);

    /// <summary>
    /// To be called from IDE to find an ident by a temporary ident
    /// </summary>
    /// <param name="temporaryRefId">The reference id of the temporary ident object.</param>
    /// <returns>The ident, found by a x-reference lookup of a temporary ident.</returns>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "FindPersistentProgramObjectReference_ByRefId_OfCorrespondingTempProgramObjectReference",
        UseCaseDescription = "As a client I want to find a persistent program object reference by RefId of corresponding temporary program object reference.",
        Requirement = "FindProgramObjectReference",
        RequirementDescription = "Find a program object reference.")]
    int FindPersistentIdentByTemporaryIdent(int temporaryRefId);

    /// <summary>
    /// Get the label names with appropriate filter string.
    /// </summary>
    /// <param name="filter">Filter string to determine whether the label to include to list or not.</param>
    /// <returns>List of label names in block.</returns>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "GetListOfLabel_ByFilterForIntellisense",
        UseCaseDescription = "As a client I want to get a list of label names with specific filter stringto use it for Intellisense functionailty.",
        Requirement = "GetListOfNames_OfLabelReference",
        RequirementDescription = "Get list of names of Label references.")]
    List<string> GetLabelStrings(string filter);

    /// <summary>
    /// To be called from IDE to get how many temporary identifier are currently purgeable.
    /// </summary>
    /// <returns>Number of purgeable temporary identifier.</returns>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "GetNumberOfPurgeableTemporaryProgramObjectReferences ",
        UseCaseDescription = "As a client I want to get the number of temporary program object references which are purgeable.",
        Requirement = "GetNumberProgramObjectReferences",
        RequirementDescription = "Get number of program object references.")]
    uint GetNumberOfPurgeableIdents();

    /// <summary> 
    /// This @RecountSymbolInformation() call introduced for IDE0095, so that we can force recounting the SymbolInformation of a Block.
    /// This could be used for example in our Upgrade strategies
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "RecountSymbolInformation_FromBlock_ForUpgrade_OrCopyFromClassicToPlus",
        UseCaseDescription = "As a client I want to recount block symbolinformation in case ofupgrade or copy from classic to plus.",
        Requirement = "Recount symbolInformation from block.",
        RequirementDescription = "RecountSymbolInformation_FromBlock")]
    void RecountSymbolInformation();

    /// <summary> 
    /// This @DeepCheckForMake() call introduced for IDE0092 as this flag needs to be used for our Make Interactivity.
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "SetBuildMode_ForCompile",
        UseCaseDescription = "As a client I want to set the build mode for compileto adapt IdentManager check behaviour for program object references.",
        Requirement = "SetBuildMode",
        RequirementDescription = "Set build mode")]
    bool DeepCheckForMake { get; set; }

    /// <summary>
    /// Check all po refIdent.
    /// </summary>
    /// <param name="deepCheck">currently unused</param>
    /// <returns>IList of all po refids where problems occured with information about this problem</returns>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "CheckAllProgramObjectReferences_ForMake_UseCase",
        UseCaseDescription = "As a client I want to check all program object references for make.",
        Requirement = "CheckAllProgramObjectReferences_ForMake_Requirement",
        RequirementDescription = "Check all program object references for make.")]
    IList<IdentCheckResult> CheckIdentsForMake(bool deepCheck = false);

    /// <summary> 
    /// Check Special Type (CreationID only)
    /// </summary>
    /// <param name="adaptionChanges">List of IDs and StructurePaths of all references of a block where something changed. Changes in Classic are also listed here. Can be <c>null</c>.</param>
    /// <returns><c>True</c> if someting changed and adpation was executed. <c>False</c> otherwise.</returns>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "CheckAdapt_ProgramObjectReferences_CreationIdOnly",
        UseCaseDescription = "As a client I want to adapt creation Id of program object referencesif only creation ID changed.",
        Requirement = "CheckAdapt_ProgramObjectReferences_SpecialAdaptionMode",
        RequirementDescription = "Check and Adapt of program object references in special adaption mode.")]
    IList<IdentCheckResult> CheckAdaptCreationIdOfIdents(out List<OperandUpdateInfo> adaptionChanges);

    /// <summary>
    /// Update Offsets of all interfaceaccess references and write values back to shadow database.
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "UpdateOffsetsOfInterfaceaccessReferences_BeforeCompile",
        UseCaseDescription = "As a client I want to update offsets of my interfaceaccess references before Compile.",
        Requirement = "UpdateOffsetsOfInterfaceaccessReferences",
        RequirementDescription = "Update offsets of my interfaceaccess references.")]
    void UpdateOffsets();

    /// <summary> 
    /// This @AdaptIdentVersion() method introduced for cross projects copy and datatype changes, so that we can force recounting the SymbolInformation of a Block.
    /// This could be used for example in our Upgrade strategies
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "AdaptProgramObjectReferences_WithWrongVersionInformation",
        UseCaseDescription = "As a client I want to adapt program object references which have wrong version information.",
        Requirement = "AdaptProgramObjectReferences",
        RequirementDescription = "Adapt program object references.")]
    bool AdaptIdentVersion(List<int> invalidVersionIdent);

    /// <summary>
    /// Reconstruct cross link locations. For example after datatype changes we need to get the locations back to relink correctly!
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "DeleteAllLocations_InSpecificNetwork",
        UseCaseDescription = "As a client I want to delete all location in a specific network\nto remove all corresponding usages of referenced program objects.",
        Requirement = "LocationHandling",
        RequirementDescription = "Handling of locations of referenced program objects.")]
    void DeleteLocations(int netID);

    /// <summary>
    /// Resets cross target copy flag (only affects block objects) after compile to make corresponding identifiers redirectable again and to allow linkup by updated .bas file
    /// </summary>
    [ReaderMode_NoAllowed]
    void ResetCrossTargetCopyFlagAfterCompile();

    /// <summary>
    /// Prepares the identmanger for uploads. This is required in case that a subblock (e.g. FB/FC) was replaced,
    /// but no rubberbanding was performed to finally connect the replaced subblock to the block containing the instruction.
    /// </summary> 
    [ReaderMode_NoAllowed]
    void PrepareIdentManagerForUpload();
}
