/*
 * Declares a temporary ident manager whose factory creates temporary program object references and
 * whose finders look them up by name and scope, by bit address with width and range, by data block
 * number with offset, width and modifier, or by ident type. FindSimpleAccess and GetIdentsByType
 * are marked call-allowed for reader mode, while the factory, the name lookup and the global
 * access lookup are marked not allowed.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow {
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

    /// <summary>
    /// Provides functionality to create temporarily ident containers for program objects.
    /// </summary>
    public interface ITmpIdentManager : IBaseIdentManager {
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "Get_TempIdentFactory", UseCaseDescription = "As a client I want to use a factory to create temporary references of program objects.", Requirement = "Handling_ProgramObjectsReferences", RequirementDescription = "Handling of program objects references.")]
        ITmpIdentFactory IdentFactory {
            get;
        }

        /// <summary>
        /// Returns an integer id for the match within the given scope, not the ident object itself.
        /// </summary>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "FindTempProgramObjectReferenceByNameAndScope", UseCaseDescription = "As a client I want to find a temporary program object reference by name and scope.", Requirement = "FindProgramObjectReference", RequirementDescription = "Find a program object reference.")]
        int FindIdentByName(
            string identName,
            OperandScope scope);

        /// <summary>
        /// Returns a list, so one address, width and range can match several temporary references
        /// or none.
        /// </summary>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "FindTempTagReferencesByAddressAndRange", UseCaseDescription = "As a client I want to find temporary Tag references with given address and range.", Requirement = "FindTagReference", RequirementDescription = "Find a Tag reference.")]
        List<ISimpleAccess> FindSimpleAccess(
            uint bitAddress,
            OperandWidth width,
            OperandRange range);

        /// <summary>
        /// The lookup key is the data block number together with absolute offset, width and access
        /// modifier.
        /// </summary>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "FindTempGlobalAccessReferences_ByDbNumberAbsOffsetWidthAndAccessModifier", UseCaseDescription = "As a client I want to find temporary GlobalAccess references by its dbNumber, absOffset and width and accessModifier.", Requirement = "FindGlobalAccessReference", RequirementDescription = "Find a GlobalAccess reference.")]
        List<IGlobalAccess> FindGlobalAccess(
            int dbNumber,
            uint absOffset,
            OperandWidth width,
            AccessModifier modifier);

        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetTempProgramObjectReferences_ForSpecificType", UseCaseDescription = "As a client I want to get all temporary program object references by type.", Requirement = "GetProgramObjectReference", RequirementDescription = "Get program object reference.")]
        IEnumerable<IIdent> GetIdentsByType(
            Type identType,
            bool deep);
    }
}
