/*
 * Builds the functional elements of the signature tree in two steps: BLFactory creates the bare
 * instance, wired to its parent, and this class then calls Initialize with the element type, the
 * signature mask m_ValidSignatures returns for that type, and a name or source block. Composite
 * elements, the program and runtime-group nodes, first build their fixed child containers through
 * private helpers and hand them to BLFactory. Description data objects are created here directly.
 * Which element a source instruction yields is left to derived classes through
 * TryGetFunctionalElement.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories
{
    internal abstract class BaseFunctionalElementFactory : IFunctionalElementFactory
    {
        #region Fields
        /// <summary>
        /// One mask table serves every element this factory creates; each Initialize call looks up
        /// its mask here by element type.
        /// </summary>
        protected readonly ValidSignatures m_ValidSignatures;
        #endregion

        #region Constructor
        /// <summary>
        /// A null blFactory throws; both BLFactory and m_ValidSignatures are set here, so every
        /// method may rely on them.
        /// </summary>
        protected BaseFunctionalElementFactory(IFunctionalSignatureBlFactory blFactory)
        {
            if (blFactory == null)
            {
                throw new ArgumentNullException("blFactory");
            }

            this.BLFactory = blFactory;
            m_ValidSignatures = new ValidSignatures();
        }
        #endregion

        #region IFunctionalElementFactory implemenation methods
        public IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentFElement, IReferenceHandler parentReferenceHandler, string name)
        {
            // The BLFactory call attaches the element to its parent and reference handler;
            // Initialize then gives it its type, mask and the name from the caller.
            var instance = this.BLFactory.GetDedicatedReferencesFunctionalElement(parentFElement, parentReferenceHandler);
            instance.Initialize(FunctionalElementType.DedicatedReference, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.DedicatedReference), name);

            return instance;
        }

        public IContainerFunctionalElement GetGlobalReferencesFunctionalElement(string name)
        {
            // No parent is passed; GetRuntimegroupFunctionalElement hands the result to BLFactory
            // as one of the runtime group's parts.
            var instance = BLFactory.GetGlobalReferences();
            instance.Initialize(FunctionalElementType.GlobalReference, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.GlobalReference), name);

            return instance;
        }

        /// <summary>
        /// Private helper; the program and runtime-group builders each create their own
        /// system-blocks container with it.
        /// </summary>
        private IContainerFunctionalElement GetSystemBlocksFunctionalElement(string name)
        {
            var instance = BLFactory.GetSystemBlocksFunctionalElement();
            instance.Initialize(FunctionalElementType.SystemBlocks, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemBlocks), name);

            return instance;
        }

        public IContainerFunctionalElement GetFProgramFunctionalElement()
        {
            // Children are built before the program element because BLFactory takes them as
            // arguments; the casts throw InvalidCastException if the created elements lack these
            // interfaces.
            var systemBlocks = (ISystemBlocksHandler)GetSystemBlocksFunctionalElement("FProg_SystemBlocks");
            // The IO wirings container gets a null parent and reaches the program element only
            // through the BLFactory call below.
            var ioWirings = (IContainerFunctionalElement)GetIoWiringsFunctionalElement(null, "FProg_IoWirings");

            var instance = BLFactory.GetFProgramFunctionalElement(systemBlocks, ioWirings);
            // The name is always "FProgram", unlike the runtime group, which takes
            // runtimegroup.Name.
            instance.Initialize(FunctionalElementType.FProgram, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FProgram), "FProgram");
            return instance;
        }

        public IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup)
        {
            // Four children are built in order: system blocks, global references, communications
            // container and modules container, each under a fixed name, so every runtime group's
            // children carry the same names.
            var systemBlocks = (ISystemBlocksHandler)GetSystemBlocksFunctionalElement("Rtg_SystemBlocks");
            var globalReferences = (IGlobalReferenceHandler)GetGlobalReferencesFunctionalElement("GlobalReferences");
            var fCommunicationsContainer = (IContainerFunctionalElement)GetFCommunicationsContainerFunctionalElement(null, "FProg_FCommunications");
            var fModulesContainer = (IContainerFunctionalElement)GetFModuleInitializationsContainerFunctionalElement(null, "FRtg_FModules");

            var instance = BLFactory.GetRuntimegroupFunctionalElement(parentElement, runtimegroup, globalReferences, systemBlocks, fCommunicationsContainer, fModulesContainer);
            // runtimegroup is read here for its Name, so a null runtimegroup throws at the latest
            // on this line.
            instance.Initialize(FunctionalElementType.Runtimegroup, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Runtimegroup), runtimegroup.Name);

            return instance;
        }

        public IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFOrganisationBlock block, int estimatedCountOfChildrenBlocks = 3)
        {
            // estimatedCountOfChildrenBlocks, default 3, only goes on to BLFactory; the cast to
            // IFobFunctionalElement below reaches the Initialize overload that also takes block.
            var instance = BLFactory.GetFOrganisationBlockFunctionalElement(parentFElement, estimatedCountOfChildrenBlocks);
            ((IFobFunctionalElement)instance).Initialize(FunctionalElementType.FOB, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FOB), block.Name, block);

            return instance;
        }

        public ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlockExtension block, int estimatedCountOfChildren = 3)
        {
            var instance = BLFactory.GetCodeBlockFunctionalElement(parentFElement, estimatedCountOfChildren);
            // GetFlowFunctionalElement(instance) runs as an argument before Initialize, so the
            // flow child is created under a code block whose type, mask and block are set only
            // afterwards.
            instance.Initialize(FunctionalElementType.CodeBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CodeBlock), block, GetFlowFunctionalElement(instance));

            return instance;
        }

        public ICompileSignatureCodeBlockFunctionalElement GetCodeBlockFunctionalElementForCompileSignature(IContainerFunctionalElement parentFElement, IFCodeBlock block)
        {
            // block goes both to BLFactory and to Initialize, and no name argument is used.
            var instance = BLFactory.GetCompileSignatureCodeBlockFunctionalElement(parentFElement, block);
            instance.Initialize(FunctionalElementType.CompileSignatureCodeBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CompileSignatureCodeBlock), block);

            return instance;
        }

        public IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock block)
        {
            // Unlike the code block, no flow child is created, and block is passed only to
            // Initialize.
            var instance = BLFactory.GetDataBlockFunctionalElement(parentFElement);
            instance.Initialize(FunctionalElementType.DataBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.DataBlock), block);

            return instance;
        }

        public ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFLibraryBlock block)
        {
            var instance = BLFactory.GetLibraryCodeBlockFunctionalElement(parentFElement);
            instance.Initialize(FunctionalElementType.LibCodeBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.LibCodeBlock), block);

            return instance;
        }

        public IFunctionalElement GetUserKnowHowCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlock fBlock, IEnumerable<IFModule> usedFModules, IEnumerable<IFCommunication> usedCommunications)
        {
            // The used modules and communications go to BLFactory; the Initialize overload reached
            // through the cast takes only type and mask, no name.
            var instance = BLFactory.GetUserKnowHowCodeBlockFunctionalElement(parentFElement, fBlock, usedFModules, usedCommunications);
            ((IUserKnowHowProtectedBlockFunctionalElement)instance).Initialize(FunctionalElementType.UserKnowHowProtectionBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.UserKnowHowProtectionBlock));

            return instance;
        }

        public IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IIdentDataAccess identDataAccess)
        {
            var instance = BLFactory.GetSystemCodeBlockFunctionalElement(parentFElement, identDataAccess);
            // The element name is identDataAccess.FETypeName, as for called blocks and DB state
            // impacts.
            instance.Initialize(FunctionalElementType.SystemCodeBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemCodeBlock), identDataAccess.FETypeName);

            return instance;
        }

        public IFunctionalElement GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock dataBlock)
        {
            var instance = BLFactory.GetSystemDataBlockFunctionalElement(parentFElement);
            // dataBlock goes only to Initialize; BLFactory receives just the parent.
            instance.Initialize(FunctionalElementType.SystemDataBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemDataBlock),  dataBlock);

            return instance;
        }

        public IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            // The element type is not fixed: it comes from the declaring element, which must
            // implement IReferenceObjectOwner, and the mask is looked up for that same type, so
            // type and mask always match.
            var mirrorType = ((IReferenceObjectOwner)declaringFElement).GetReferenceObjectType();
            var instance = BLFactory.GetReferenceObjectFunctionalElement(parentFElement);
            // The name is copied from declaringFElement.Name through GetReferenceObjectName.
            instance.Initialize(mirrorType, m_ValidSignatures.GetSignatureMaskByType(mirrorType), this.GetReferenceObjectName(declaringFElement));

            return instance;
        }

        public IFunctionalElement GetRestoredReferenceObjectFunctionalElement(IContainerFunctionalElement parentElement, IKnowHowProtectedFunctionalSignatureElement elementStorage)
        {
            // elementStorage feeds both BLFactory and the name.
            var instance = BLFactory.GetRestoredReferenceObjectFunctionalElement(parentElement, elementStorage);
            instance.Initialize(FunctionalElementType.RestoredReferenceObject, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.RestoredReferenceObject), elementStorage.Name);

            return instance;
        }

        public IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            var mirrorType = ((IReferenceObjectOwner)declaringFElement).GetReferenceObjectType();
            // The cast reaches the Initialize overload with a fourth argument, the common data
            // type identifier for TypeClass.Dint taken from the BLFactory data type mapper.
            var instance = (DBReferenceObjectFunctionalElement)BLFactory.GetDBReferenceObjectFunctionalElement(parentFElement);

            instance.Initialize(
                mirrorType,
                m_ValidSignatures.GetSignatureMaskByType(mirrorType),
                this.GetReferenceObjectName(declaringFElement),
                this.BLFactory.GetDataTypeMapper().GetCommonDataTypeIdentifier(TypeClass.Dint));

             return instance;
        }

        public IFunctionalElement GetFCommunicationFunctionalElement(IContainerFunctionalElement parentFElement, IFCommunication fCommunication, IFRuntimegroup fRuntimegroup)
        {
            // Named by fCommunication.CommunicationName; fRuntimegroup goes only to BLFactory.
            var instance = BLFactory.GetFCommunicationFunctionalElement(parentFElement, fCommunication, fRuntimegroup);
            instance.Initialize(FunctionalElementType.FCommunication, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FCommunication), fCommunication.CommunicationName);

            return instance;
        }

        public IFunctionalElement GetFModuleDriverInitializationFunctionalElement(IContainerFunctionalElement parentFElement, IFModule fModule, IFRuntimegroup fRuntimegroup)
        {
            var instance = BLFactory.GetFModuleDriverInitializationFunctionalElement(parentFElement, fModule, fRuntimegroup);
            // Named by fModule.ModuleInformation.ModuleId, so a null ModuleInformation throws
            // here.
            instance.Initialize(FunctionalElementType.FModuleInitData, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FModuleInitData), fModule.ModuleInformation.ModuleId);

            return instance;
        }

        public IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            var instance = (ImpactFunctionalElement)BLFactory.GetImpactFunctionalElement(parentFElement, declaringFElement);
            // declaringFElement must implement IIdentOwner, since the name is built from its
            // IdentDataAccess in GetImpactObjectName.
            instance.Initialize(FunctionalElementType.ImpactData, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.ImpactData), GetImpactObjectName((IIdentOwner)declaringFElement));

            return instance;
        }

        public IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
        {
            var instance = (DBStateImpactFunctionalElement)BLFactory.GetDBStateImpactFunctionalElement(parentFElement, declaringFElement, identDataAccess);
            // Named by identDataAccess.FETypeName through GetDBStateObjectName.
            instance.Initialize(FunctionalElementType.DBStateImpact, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.DBStateImpact), GetDBStateObjectName(identDataAccess));

            return instance;
        }

        public IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
        {
            // The cast to CalledBlockFunctionalElement throws if BLFactory returns another type;
            // the name is identDataAccess.FETypeName.
            var instance = (CalledBlockFunctionalElement)BLFactory.GetCalledUserBlockFunctionalElement(parentFElement, declaringFElement, identDataAccess);
            instance.Initialize(FunctionalElementType.CalledBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CalledBlock), identDataAccess.FETypeName);

            return instance;
        }

        public IFunctionalElement GetCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
        {
            var instance = (CalledLibBlockFunctionalElement)BLFactory.GetCalledLibBlockFunctionalElement(parentFElement, declaringFElement, identDataAccess);
            instance.Initialize(FunctionalElementType.CalledBlock, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CalledBlock), identDataAccess.FETypeName);

            return instance;
        }

        public IContainerFunctionalElement GetGroupFunctionalElement(IContainerFunctionalElement parentFElement, bool isOrderRelevant, string name)
        {
            // isOrderRelevant goes only to BLFactory; Initialize sees just type, mask and name.
            var instance = (GroupFunctionalElement)BLFactory.GetGroupFunctionalElement(parentFElement, isOrderRelevant);
            instance.Initialize(FunctionalElementType.Group, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Group), name);

            return instance;
        }

        public IContainerFunctionalElement GetOperationFunctionalElement(IContainerFunctionalElement parentFElement, string name)
        {
            var instance = (OperationFunctionalElement)BLFactory.GetOperationFunctionalElement(parentFElement);
            instance.Initialize(FunctionalElementType.Operation, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Operation), name);

            return instance;
        }

        public IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentFElement, string name, IOperatorDescriptionData operatorDescriptionData)
        {
            // operatorDescriptionData is handed to BLFactory; Initialize gets only the name.
            var instance = (OperatorFunctionalElement)BLFactory.GetOperatorFunctionalElement(parentFElement, operatorDescriptionData);
            instance.Initialize(FunctionalElementType.Operator, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Operator), name);

            return instance;
        }

        public IFunctionalElement GetOperandFunctionalElement(IContainerFunctionalElement parentFElement, string name, IOperandDescriptionData operandDescription)
        {
            // operandDescription is handed to BLFactory; Initialize gets only the name.
            var instance = (OperandFunctionalElement)BLFactory.GetOperandFunctionalElement(parentFElement, operandDescription);
            instance.Initialize(FunctionalElementType.Operand, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Operand), name);

            return instance;
        }

        /// <summary>
        /// This and the two helpers after it build fixed containers under the parent their caller
        /// gives, which is null from both composite builders.
        /// </summary>
        private IFunctionalElement GetIoWiringsFunctionalElement(IContainerFunctionalElement parentFElement, string name)
        {
            var instance = (IoWiringsFunctionalElement)BLFactory.GetIoWiringsFunctionalElement(parentFElement);
            instance.Initialize(FunctionalElementType.IoWirings, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.IoWirings), name);

            return instance;
        }

        private IFunctionalElement GetFCommunicationsContainerFunctionalElement(IContainerFunctionalElement parentFElement, string name)
        {
            var instance = BLFactory.GetFCommunicationsContainerFunctionalElement(parentFElement);
            instance.Initialize(FunctionalElementType.FCommunicationsContainer, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FCommunicationsContainer), name);

            return instance;
        }

        private IFunctionalElement GetFModuleInitializationsContainerFunctionalElement(IContainerFunctionalElement parentFElement, string name)
        {
            var instance = BLFactory.GetFModuleDriverInitializationsContainerFunctionalElement(parentFElement);
            instance.Initialize(FunctionalElementType.FModuleInitDataContainer, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FModuleInitDataContainer), name);

            return instance;
        }

        private IFunctionalElement GetFlowFunctionalElement(ICodeBlockFunctionalElement parentFElement)
        {
            var instance = BLFactory.GetFlowFunctionalElement(parentFElement);
            // Every flow child gets the fixed name "Flow".
            instance.Initialize(FunctionalElementType.Flow, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Flow), "Flow");

            return instance;
        }

        #endregion

        #region IFunctionalElementFactory Implementation Methods

        public IBlockInterfaceAccessor GetBlockInterfaceAccessor()
        {
            // Passes straight through to BLFactory without any setup.
            return BLFactory.GetBlockInterfaceAccessor();
        }

        /// <summary>
        /// Description data are built here directly, not through BLFactory; debugInfo defaults to
        /// an empty string.
        /// </summary>
        public IOperandDescriptionData GetOperandDescriptionData(IEnumerable<uint> instanceIdentifiers, string fieldname, string debugInfo = "")
        {
            return new OperandDescriptionData(instanceIdentifiers, fieldname, debugInfo);
        }

        public IOperatorDescriptionData GetOperatorDescriptionData(uint operatorIdentifier, uint sourceTypeIdentifer, uint destTypeIdentifier, bool typeIdentifiersAreRelevant, uint relatedMacroInterfaceIdentifier, string debugInfo = "")
        {
            return new OperatorDescriptionData(operatorIdentifier, sourceTypeIdentifer, destTypeIdentifier, typeIdentifiersAreRelevant, relatedMacroInterfaceIdentifier, debugInfo);
        }

        #endregion

        /// <summary>
        /// Derived factories decide which element a source instruction under parentFElement yields,
        /// reporting success through the return value and the element through the out parameter.
        /// </summary>
        public abstract bool TryGetFunctionalElement<TSource>(ICodeBlockFunctionalElement parentFElement, TSource sourceInstruction, out IFunctionalElement functionalElement) where TSource : class, ISourceElement;
        /// <summary>
        /// Set once in the constructor; the private setter keeps derived classes from replacing it.
        /// </summary>
        protected IFunctionalSignatureBlFactory BLFactory { get; private set; }

        #region Private Methods
        private string GetReferenceObjectName(IFunctionalElement referencedElement)
        {
            return referencedElement.Name;
        }

        private string GetImpactObjectName(IIdentOwner declaringElement)
        {
            // Example: if GetCleanName turns the variable name into "Speed", the element is named
            // "Imp_Speed".
            return string.Format("Imp_{0}", IdentNameFormatter.GetCleanName(declaringElement.IdentDataAccess.VariableName));
        }

        private string GetDBStateObjectName(IIdentDataAccess identDataAccess)
        {
            return identDataAccess.FETypeName;
        }
        #endregion
    }
}
