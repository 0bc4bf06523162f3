namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.ModelComponents.CrossReference;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.ReleaseCompanion.SignatureBase;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM.FFlowMatrixModules;
    using Siemens.Welrator.Safety.Tia.LibraryRelease;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

    namespace Components
    {
        /// <summary>
        /// Identity type names for system block instances; the member names are used as they stand.
        /// </summary>
        internal enum SystemBlockInstanceIdentityTypeNames
        {
            Control1,
            Control2,
            ControlRt,
            ControlD,
            FetLi
        }
    }

    internal interface IIdentOwner
    {
        bool HasIdent { get; }

        IIdentDataAccess IdentDataAccess { get; }
    }

    internal interface ISourceElement
    {
        GateType GateType { get; }

        TypeClass SrcType { get; }

        TypeClass DestType { get; }

        uint CommonSrcType { get; }

        bool IsNegated { get; }

        bool EnoIsEnabled { get; }

        bool IsCall { get; }

        bool IsUserCall { get; }

        bool IsLibraryCall { get; }

        bool IsContact { get; }

        bool IsInputContact { get; }

        bool IsTab { get; }

        bool IsTabOperand { get; }

        bool IsCoil { get; }

        bool IsMacro { get; }

        bool IsLabel { get; }

        bool IsJump { get; }

        bool HasIdent { get; }

        IIdentDataAccess IdentDataAccess { get; }

        // valid if IsCall == true
        string CalleeName { get; }

        IOfflineBlockBase CalledBlock { get; }

        // valid if Callee is FB or FC
        bool CallHasEn { get; }

        /// <summary>
        /// InstanceDataBlockIdentDataAccess is meaningful only when this is true.
        /// </summary>
        bool CallHasInstanceDataBlock { get; }

        IIdentDataAccess InstanceDataBlockIdentDataAccess { get; }

        /// <summary>
        /// A multi-instance call uses a member of the caller's instance instead of a separate
        /// instance data block.
        /// </summary>
        bool CallHasMultiInstance { get; }

        // valid if IsMacro == true
        string MacroIdentifier { get; }
    }

    /// <summary>
    /// Element whose signature belongs to a base element rather than standing alone.
    /// </summary>
    internal interface ISatelliteElement
    {
        IFunctionalElement BaseElement { get; }
    }

    internal interface IInstanceDBCallUser
    {
        bool HasCallInstanceDB { get; }

        IIdentDataAccess CallInstanceDBDataAccess { get; }
    }

    internal interface IReferenceObjectOwner
    {
        /// <summary>
        /// Global references are resolved through the global reference handler; local ones through
        /// the owning element's local data list.
        /// </summary>
        bool IsGlobal { get; }

        string ReferenceName { get; }

        uint ReferencedDataType { get; }

        /// <summary>
        /// Settable so the reference can be resolved after the owner has been built.
        /// </summary>
        IFunctionalElement ReferencedObject { get; set; }

        /// <summary>
        /// Owners that are not functionally relevant may be left out of the signature.
        /// </summary>
        bool IsFunctionalRelevant { get; }


        FunctionalElementType GetReferenceObjectType();
    }

    internal interface IReferenceObjectFunctionalElement : IFunctionalElement
    {
        IList<IReferenceObjectOwner> LocalDataElements { get; }

        void AddLocalDataElement(IReferenceObjectOwner functionalElement);
    }

    internal interface ILibraryCodeBlockFunctionalElement : IBlockFunctionalElement, IFunctionalElement
    {
        void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, IFLibraryBlock sourceBlock);
    }


    /// <summary>
    /// FunctionalElement, which is embedded in a geometric context. <br/>
    /// The functionally relevant value that are resulting from e.g.: a line can not be calculated out of the 
    /// block itself but also concludes to the connections on the geometric level.
    /// </summary>
    internal interface ISourceElementConnections<TConn>
    {
        ISourceElementConnections<TConn> Connections { get; }

        IEnumerable<TConn> Inputs { get; }

        IEnumerable<TConn> Outputs { get; }

        IEnumerable<TConn> InOuts { get; }

        bool HasPotentialRoutableOutput { get; }

        /// <summary>
        /// Maps each connection to the element it leads to, so a signature can follow values across
        /// the diagram.
        /// </summary>
        IDictionary<TConn, IFunctionalElement> ParameterTargets { get; }
    }

    namespace Components
    {
        internal interface IFCodedSourceElement : ISourceElement, ISourceElementConnections<IInterfaceParameter>
        {
            IFCompilerIntrinsicInstruction CodedMacro { get; }

            /// <summary>
            /// Operand can be read only when this is true.
            /// </summary>
            bool HasOperand { get; }

            IInterfaceParameter Operand { get; }
        }
    }

    internal interface IReferenceHandler
    {
        /// <summary>
        /// The position of the identifier in this handler's list, so the order of entries takes
        /// part in the signature.
        /// </summary>
        int GetEntryPosition(string identifier);

        IEnumerable<IFunctionalElement> ReferencedElements { get; }

        /// <summary>
        /// Returns false when the element was not added, for example because it was already
        /// present.
        /// </summary>
        bool AddReferencedElement(IFunctionalElement element);

        /// <summary>
        /// Lookups that fail here may go on to the parent handler; the root has no parent.
        /// </summary>
        IReferenceHandler ParentReferenceHandler { get; }
    }

    internal interface IGlobalReferenceHandler : IReferenceHandler
    {
        /// <summary>
        /// Gives a separate reference list for each identifier.
        /// </summary>
        IDedicatedReferenceHandler GetDedicatedReferenceList(string identifier);
    }


    /// <summary>
    /// Common evtalinble interface for target resolving in functional elements.
    /// </summary>
    internal interface IParameterTargetsResolver<in TParam>
    {
        IFunctionalElement GetFunctionalElementByParameter(TParam param);
    }

    /// <summary>
    /// Enables functional elements to establish a reference to another functional element,
    /// which is not mentioned in the FE itself.
    /// </summary>
    internal interface IFunctionalElementExternalReferences
    {
        /// <summary>
        /// Responsible for the handling of all dedicated references between FunktionalElements.
        /// </summary>
        IDedicatedReferenceHandler DedicatedReferenceHandler { get; }
    }

    /// <summary>
    /// Some FEs have references to other FEs, which arent a element of the FE itself.
    /// To be able to implement the SR properly, those references need to be stored.
    /// </summary>
    internal interface IUserKnowHowProtectedBlockFunctionalElement : IBlockFunctionalElement, IFunctionalElement,
        IContainerFunctionalElement, IFunctionalElementExternalReferences, IBlockCalculatableFunctionalElement
    {
        void Initialize(FunctionalElementType feType, SignatureValidity validSignatures);

        /// <summary>
        /// Interface references are stored so that the system signature of a protected block can be
        /// rebuilt without its body.
        /// </summary>
        void AddStoredInterfaceRef(IFunctionalElement interfaceRef);

        IEnumerable<IFunctionalElement> InterfaceRefsEnumerable { get; }

        bool HasInterfaceRefs { get; }

        /// <summary>
        /// Readable text that records which outer elements affect the reference system signature.
        /// </summary>
        string ReferenceSystemSignatureImpactDebugString { get; set; }

        IKnowHowProtectedFunctionalSignature GetKnowHowProtectedFunctionalSignature();
    }
}
