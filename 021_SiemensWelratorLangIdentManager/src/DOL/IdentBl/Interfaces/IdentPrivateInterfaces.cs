using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
    /// <summary>
    /// Public, unlike the other private interfaces here, since it extends the public dependent DB
    /// block contract.
    /// </summary>
    public interface IDepDBBlockPrivate : DOLInternal.Ident.IDepDBBlock, IDBBlockInternal
    {
        bool NonRetain { get; }
    }

    /// <summary>
    /// Private contract of a library instruction ident: proxy link, PLC array, usages and symbol
    /// information.
    /// </summary>
    internal interface IInstructionPrivate : IInstructionInternal, IIdentPrivate
    {
        ILibraryElementServicesPrivate LibElementServices { get; }
        CoreXmlBlob PlcArray { get; }

        /// <summary>
        /// synchronizeBl false by default, so only the link is set and the business logic is left
        /// as it is.
        /// </summary>
        void SetLinkToProxy(ICoreObject proxy, bool synchronizeBl = false);

        void SetGenericInterfaceData(IGenericInterfaceData genericInterfaceData);

        void SetPlcArray(CoreXmlBlob plcArray);

        bool CheckLinkToLibProxy();

        /// <summary>
        /// Usages keyed by InstructionUsageKey; settable so the whole dictionary can be replaced in
        /// one step.
        /// </summary>
        IDictionary<InstructionUsageKey, InstructionUsageValue> InstructionUsageDictionary { get; set; }

        TypeOfSymbolInformation SymbolInformation { get; set; }
        IInstructionUsages InstructionUsages { get; }
    }

    internal interface ILibraryElementServicesPrivate : ILibraryElementServicesInternal
    {
        /// <summary>
        /// Determines whether the SymbolInformation of the the library instruction is relevant.
        /// </summary>
        bool IsSymbolInformationRequired { get; }

        /// <summary>
        /// Determines whether the SymbolInformationPath of the the library instruction is relevant.
        /// </summary>
        bool IsSymbolInformationPathRequired { get; }

        VELVOTROLibraryServiceInternal LibraryService { get; }

        ILibraryVersionServiceInternal LibraryVersionService { get; }

        /// <summary>
        /// The current library version release string
        /// </summary>
        string GetDisplayVersion();

        /// <summary>
        /// Compared against the stored version guid to decide whether the symbol information must
        /// be incremented or decremented.
        /// </summary>
        string GetCurrentVersionGuidString();

        /// <summary>
        /// Copies the linked proxy; the next method copies the proxy of the current library version
        /// instead.
        /// </summary>
        ICoreObject CopyProxyToPnv();

        ICoreObject CopyProxyOfCurrentVersionToPnv();

        /// <summary>
        /// Yields the library proxy associated with the library instruction.
        /// </summary>
        /// <returns>
        /// Returns the library proxy associated with the library instruction
        /// </returns>
        VELVOTROLibraryElement GetPlcType();

        /// <summary>
        /// Determines the fail-safe state of the library instruction (not SystemModel-based fail-safe).
        /// </summary>
        bool IsFailSafeElement();

        /// <summary>
        /// Determines whether or not instruction features the optional En or Eno boolean parameters
        /// </summary>
        bool GetEnEno();

        /// <summary>
        /// The parameter and operation lists are read as parallel lists describing one block
        /// signature.
        /// </summary>
        ICoreObject GetBlock(
            IList<string> paramName,
            IList<ISplSwType> paramType,
            IList<string> operationName,
            IList<string> operationType,
            string typeOfCompiler);

        /// <summary>
        /// Returns the Id of the versionHandle of the currently linked proxy.
        /// Throws an exception if not consistent.
        /// </summary>
        Guid GetVersionIdOfLinkedProxy();

        /// <summary>
        /// Confirms that the instruction ident is part of a compatible library instruction.
        /// E.g. Sce_WriteParameter ist not part of a Mod_Drive_WriteParameter instruction.
        /// </summary>
        /// <param name="instructionPartName">The name of the other library instruction part</param>
        /// <returns>True if the instruction ident is part of a compatible library instruction</returns>
        bool IsCompatibleInstructionPart(string instructionPartName);

        /// <summary>
        /// Yields the proxy from square brackets of the library instruction.
        /// The returned proxy does not contain the functionality of the linked library element.
        /// It provides the interface definition only.   <br/>   
        /// Do not store this proxy or confuse it with the linked proxy.
        /// It's used to translate windows constants for example.
        /// </summary>
        ICoreObject GetPartFromPnvInstructionProxy(string partName);

        bool IsCostumerForbiddenInstructionCall();
    }

    /// <summary>
    /// This interface supports temporarily caching of library version related
    /// information during ident creation.
    /// </summary>
    internal interface ILibraryElementInitContainer
    {
        /// <summary>
        /// Cached only while the ident is being created.
        /// </summary>
        TempInstructionData GenericInterface { get; }
        /// <summary>
        /// Delegate so the library proxy is fetched only when it is needed.
        /// </summary>
        Func<ICoreObject> GetLibraryProxyDelegate { get; }
        ICoreObject LibraryElement { get; }
    }

    internal interface ILibraryParameterInfoPrivate : ILibraryParameterInfoInternal
    {
        int UiCommentId { get; }
    }

    internal interface ILiteralConstantPrivate : ILiteralConstant
    {
        int GetConstDbAccNum();
    }

    internal interface ILocalConstantPrivate : DOLInternal.Ident.ILocalConstant
    {
        /// <summary>
        /// Path of unsigned ids locating the constant.
        /// </summary>
        uint[] IdPath { get; }
    }

    internal interface IWelratorStoragePrivate : IWelratorStorageInternal, PLDebug.IDebugMark
    {
        /// <summary>
        /// Reader mode attributes decide which members may be touched while in reader mode;
        /// SetIdPath allows no access at all.
        /// </summary>
        [ReaderMode_ReadAllowed]
        IAccessObject[] AccessObjects { get; set; }

        [ReaderMode_ReadAllowed]
        ParameterArea AccessedArea { get; }

        [ReaderMode_NoAllowed]
        void SetIdPath(uint[] idPath);
    }

    internal interface IMnemonicConstantsProvider
    {
        IMnemonicConstants GetMnemonicConstants();
    }

    internal interface ITemplateCardinalityEvaluator
    {
        /// <summary>
        /// Checks that the number of template values matches what the instruction expects for the
        /// given compiler type.
        /// </summary>
        bool DoesTemplateValueCardinalityMatchInstruction(ITemplateParameterLists templateParameter, string typeOfCompiler);
    }

    internal interface ITypeOperandPrivate : ITypeOperandInternal, IIdentPrivate
    {
        /// <summary>
        /// Creation id and tracking guid identify the type operand across adaption, independent of
        /// its name.
        /// </summary>
        long CreationId { get; }

        Guid TrackingGuid { get; set; }

        /// <summary>
        /// False once the operand has been relinked to a different block; AdaptType then brings the
        /// type up to date.
        /// </summary>
        bool IsStillLinkedToTheSameBlock { get; }

        void AdaptType();

        IImType CreateImType();
    }

    internal interface IIdentDisplayStringProviderPrivate : IIdentDisplayStringProvider
    {
        /// <summary>
        /// Path elements and their index ref ids and deref flags are parallel arrays, one entry per
        /// access path element.
        /// </summary>
        string ComputeSymbolFromAccessPath(
            OperandScope scope,
            string[] pathStrings,
            int[][] indexRefIds,
            DerefFlags[] deRefFlags,
            Func<int, IIdent> getIdentFunc,
            AccessModifier modifier,
            IMnemonicConstants mnemonicConstants, 
            IdentStringConfiguration identStringConfiguration,
            bool firstPathElementContainsNamespace,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None);

        string ComputeSymbolOfFirstAccessObject(
            string name,
            OperandScope scope,
            bool containsNamespace);
    }

    /// <summary>
    /// One strategy per display style; each ident kind has its own Compute method so styles can
    /// differ per kind.
    /// </summary>
    internal interface IIdentDisplayStringStrategy
    {
        string ComputeDisplayOfNamedConstant(IConstant constant);

        string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess);

        string ComputeDisplayOfAddress(IAddress address);

        string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand);

        string ComputeDisplayOfDirectType(DOLInternal.Ident.IDirectType directType);

        string ComputeDisplayOfIdent(IIdent ident);

        /// <summary>
        /// namespaceOfCaller lets the strategy shorten the name when the caller shares the
        /// namespace.
        /// </summary>
        string ComputeDisplayOfFirstAccessObject(string name,
                                                  OperandScope scope,
                                                  bool containsNamespace,
                                                  string namespaceOfCaller);
        string ComputeDisplayOfAccessObject(string name);
        string GetNamespaceOfIdentHost(IIdent ident);
        string ComputeDisplayOfNamedValue(INamedValueIdent namedValue);
        string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent);
    }
}
