/*
 * Defines how identity data for signature calculation is obtained and queried. Factories and
 * builders turn blocks, instructions, interface parameters, labels, multi-instance member names
 * and constants into IIdentWrapper objects, and then into IIdentDataAccess objects.
 * IIdentDataAccess exposes the identity signature value, the underlying wrapper, classification
 * flags, operand type and an optional UDT, and a specialised variant adds simple-access address
 * details. Separate description interfaces carry instance, operator and type identifiers together
 * with optional debug text.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentModel;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Telemetry.Implementation.Collectors;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Service;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    internal interface IIdentWrapperFactory
    {
        IIdentWrapper GetIdentWrapperSurrogate(IOfflineBlockBase accessedBlock);

        /// <summary>
        /// Takes the same IOfflineBlockBase parameter as the first overload, so the method name,
        /// not the argument, selects the system-block variant.
        /// </summary>
        IIdentWrapper GetIdentWrapperSurrogateForSystemBlock(IOfflineBlockBase accessedBlock);

        IIdentWrapper GetIdentWrapperSurrogate(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction);
        
        IIdentWrapper GetIdentWrapperSurrogateForCalledMultiInstance(string multiInstanceMemberName);

        IIdentWrapper GetIdentWrapperSurrogateForLabel(string labelName);

        IIdentWrapper GetIdentWrapperSurrogateForConstant(TypeClass operandType, string constantValue);
    }

    /// <summary>
    /// Combines the call-wrapper and ident-wrapper contracts and adds the callee's block name.
    /// </summary>
    internal interface ICallIdentWrapper : ICodeBlockCallWrapper, IIdentWrapper
    {
        string BlockName { get; }
    }

    internal interface ILibBlockIdentWrapper : IIdentWrapper
    {
        string BlockName { get; }

        System.Guid VersionGuid { get; }
    }

    /// <summary>
    /// Unlike the other wrapper interfaces here, this one does not extend IIdentWrapper, so code
    /// holding an IIdentWrapper must cast to reach the offline block.
    /// </summary>
    internal interface IOfflineBlockIdentWrapper
    {
        IOfflineBlockBase OfflineBlock { get; }
    }

    internal interface IIdentDataAccess : IDebugDataProvider
    {
        IFSignatureValue GetIdentityValue();

        IIdentWrapper IdentWrapper { get; }

        /// <summary>
        /// Abstraction of the Fs-/Std-designation for a structure.
        /// </summary>
        string FETypeName { get; }

        string VariableName { get; }

        /// <summary>
        /// The only settable member of this interface, so a compile interface member can be
        /// attached or replaced after the access object exists, for example when the factory was
        /// called without a dataMember.
        /// </summary>
        ICompileInterfaceMember CompileInterfaceMember { get; set; }
        
        bool HasDataMember { get; }

        bool IsFailSafe { get; }

        bool IsDataAccess { get; }

        bool IsGlobalAccess { get; }

        bool IsInterfaceAccess { get; }

        bool IsDBBlockAccess { get; }
        
        bool IsSimpleAccess { get; }

        bool IsConstant { get; }

        bool HasUdt { get; }

        TypeClass OperandType { get; }

        IUdt Udt { get; }

        uint CommonOperandType { get; }
    }

    internal interface IIdentDataAccessFactory
    {
        /// <summary>
        /// dataMember defaults to null, so callers with no compile interface member can omit it.
        /// </summary>
        IIdentDataAccess GetIdentDataAccess(IIdentWrapper identWrapper, ICompileInterfaceMember dataMember = null);
    }

    internal interface IInterfaceParameterIdentWrapperFactory
    {
        IIdentWrapper GetIdentWrapperSurrogate(IInterfaceParameter instruction);
    }

    internal interface ILibElementGUIDProvider
    {
        /// <summary>
        /// Returns the version GUID as a string, whereas ILibBlockIdentWrapper.VersionGuid and
        /// ILibElementGuidExtractor use System.Guid.
        /// </summary>
        string GetVersionGuid();
    }

    internal interface IDebugInfoData
    {
        bool HasDebugInfo { get; }

        string DebugInfo { get; }
    }

    internal interface IOperandDescriptionData : IDebugInfoData
    {
        IEnumerable<uint> InstanceIdentifiers { get; }

        string FieldName { get; }
    }

    internal interface IOperatorDescriptionData : IDebugInfoData
    {
        uint OperatorIdentifier { get; }

        bool TypeIdentifiersAreRelevant { get; }

        uint SourceTypeIdentifier { get; }

        uint DestinationTypeIdentifier { get; }
        uint GetRelatedMacroInterfaceIdentifier();
    }

    internal interface IPlainIdentDataAccessBuilder
    {
        IIdentDataAccess GetIdentDataAccessForLabel(string labelName);
        IIdentDataAccess GetIdentDataAccessForIdentWrapper(IIdentWrapper identWrapper);
        IIdentDataAccess GetIdentDataAccessForSpecialLibMembersParameter(TypeClass operandType, string operandValue);
    }

    /// <summary>
    /// Coded counterpart of IPlainIdentDataAccessBuilder that builds from coded instructions and
    /// interface parameters instead of ident wrappers; the label method is the only one the two
    /// builders share.
    /// </summary>
    internal interface ICodedIdentDataAccessBuilder
    {
        IIdentDataAccess GetIdentDataAccessForCalledBlock(IGenericInstruction callInstruction);

        /// <summary>
        /// Takes the same call instruction as GetIdentDataAccessForCalledBlock, so one call yields
        /// separate accesses for the callee and for its instance data block.
        /// </summary>
        IIdentDataAccess GetIdentDataAccessForInstanceDataBlock(IGenericInstruction callInstruction);

        IIdentDataAccess GetIdentDataAccessForLabel(string labelName);

        IIdentDataAccess GetIdentDataAccessForInstruction(IMacroInstruction instruction);

        IIdentDataAccess GetIdentDataAccessForParameter(IInterfaceParameter parameter);
    }

    /// <summary>
    /// Adds address details for simple accesses: the F-periphery flag, the used F-module, the
    /// absolute offset with its display text, the operand range and the simple access wrapper.
    /// </summary>
    internal interface ISimpleAccessIdentDataAccess : IIdentDataAccess, IDebugDataProvider
    {
        bool IsFPeriphery { get; }

        IFModule UsedFModule { get; }

        uint AbsOffset { get; }

        string AbsDispString { get; }

        OperandRange Range { get; }

        ISimpleAccessWrapper SimpleAccessWrapper { get; }
    }

    internal interface IFixedSignature
    {
        bool IsFixedSignature { get; set; }
    }
}
