/*
 * Models a code block in the functional-signature tree. It is created with a container parent, and
 * then Initialize binds it to a source block and names it; only after that are child elements,
 * interface references, global references and impact signatures added. The F-modules and
 * F-communications used by each added child are gathered into two sets, so the block can report
 * them itself. Interface references live in a lazily created ordered dictionary keyed by name, and
 * their insertion position becomes each reference's PositionID. Global references are delegated to
 * a per-block list in the runtime-group tree, which is reached through the parent F organisation
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class CodeBlockFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>, object, IFunctionalElement>, ICodeBlockFunctionalElement, IContainerFunctionalElement, IFunctionalElement, IBlockFunctionalElement, IFunctionalElementExternalReferences, IBlockCalculatableFunctionalElement, ICodeBlockFSignatureCalculationDataProvider, IBlockFSignatureCalculationDataProvider, IBlockInterfaceFSignatureCalculationDataProvider, IFEFSignatureCalculationDataProvider, IFSignatureCalculationDataProvider, IInterfaceRefsVisualizable, IIOModuleUsage, ICommunicationUsage
    {
        public IFBlockExtension SourceBlock { get; private set; }
        /// <summary>
        /// Created on first access and presized from EstimatedInterfaceRefsCount. Any access
        /// creates it, including a plain lookup through IsAssociatedInterfaceRefDefined.
        /// </summary>
        private OrderedKeyDictionary<string, IFunctionalElement> InterfaceRefs
        {
            get
            {
                if (m_InterfaceRefs == null)
                {
                    m_InterfaceRefs = new OrderedKeyDictionary<string, IFunctionalElement>();
                    m_InterfaceRefs.SetInitialSize(EstimatedInterfaceRefsCount);
                }
                return m_InterfaceRefs;
            }
        }

        /// <summary>
        /// True once the dictionary has been created, even if nothing was added, for example after
        /// IsAssociatedInterfaceRefDefined alone.
        /// </summary>
        public bool HasInterfaceRefs
        {
            get { return m_InterfaceRefs != null; }
        }

        /// <summary>
        /// Yields null, not an empty sequence, while the dictionary has not yet been created.
        /// </summary>
        public IEnumerable<IFunctionalElement> InterfaceRefsEnumerable
        {
            get { return m_InterfaceRefs; }
        }

        /// <summary>
        /// Casts the parent directly, so this property and the members built on it
        /// (RuntimegroupTree, DedicatedReferenceHandler and the global reference methods) throw
        /// InvalidCastException when the parent is not an F organisation block.
        /// </summary>
        public IFobFunctionalElement FOrganisationBlock
        {
            get { return (IFobFunctionalElement) ParentElement; }
        }

        public virtual IRuntimegroupFETree RuntimegroupTree
        {
            get { return FOrganisationBlock.RuntimegroupTree; }
        }

        public virtual IDedicatedReferenceHandler DedicatedReferenceHandler
        {
            // The list is looked up by this block's Name on every access, so Initialize must have
            // run first.
            get { return RuntimegroupTree.GlobalReferences.GetDedicatedReferenceList(Name); }
        }


        public override object AccessKey
        {
            get { return Name; }
        }

        public IFBlock FBlock
        {
            get { return SourceBlock.FBlock; }
        }

        private IFBlock PlainFBlock
        {
            get
            {
                // A coded system block that has a plain counterpart yields that plain block's
                // FBlock. Otherwise the source block's own FBlock is used, so the element name and
                // GetPlainBlock can differ from FBlock.
                var codedSourceBlock = SourceBlock as IFCodedSystemBlock;
                if (codedSourceBlock != null && codedSourceBlock.HasPlainBlock)
                {
                    return codedSourceBlock.PlainBlock.FBlock;
                }
                return SourceBlock.FBlock;
            }
        }

        public virtual IFSignatureValue BlockSignature
        {
            get { return GetFElementFSignature(FSignatureType.BlockTypeSignature).SignatureValue; }
        }

        public IFunctionalElement FlowFunctionalElement { get; private set; }

        public int PropagationSystemSignature { get; set; }

        /// <summary>
        /// Half of the estimated children count capped at 1000, using integer division: 3 children
        /// give 1, and 5000 give 500.
        /// </summary>
        private int EstimatedInterfaceRefsCount
        {
            get
            {
                // heuristic: number of interfaceRefs has to be at least 2 times smaller
                return Math.Min(m_EstimatedChildrenCount, 1000) / 2;
            }
        }

        public CodeBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, int estimatedChildrenCount = 3)
            : base(parent, fSignatureFactory, new OrderedKeyDictionary<object, IFunctionalElement>(), estimatedChildrenCount)
        {
          
        }

        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures,
            IFBlockExtension sourceBlock, IFunctionalElement flowFunctionalElement)
        {
            // SourceBlock has to be set before the base Initialize call, because the element's
            // name is read from PlainFBlock, which depends on it.
            SourceBlock = sourceBlock;
            FlowFunctionalElement = flowFunctionalElement; 
            Initialize(feType, validSignatures, PlainFBlock.Name);
        }

        public override uint AddChildElement(IFunctionalElement child)
        {
            // Module and communication usage is recorded before the base adds the child, merging
            // the child's usage into this block's sets; the sets ignore duplicates.
            AddUsedIoModule(child);
            AddUsedCommunication(child);
            return base.AddChildElement(child);
        }

        public void AddImpactSignature(IFSignatureProvider signatureProvider)
        {
            Impacts.AddSignature(signatureProvider);
        }

        public void AddGlobalReference(IFunctionalElement element)
        {
            DedicatedReferenceHandler.AddReferencedElement(element);
        }

        public uint GetGlobalReferencePosition(string refIdentifier)
        {
            return (uint)DedicatedReferenceHandler.GetEntryPosition(refIdentifier);
        }

        public void AddInterfaceRef(IFunctionalElement interfaceRef)
        {
            // PositionID is taken from the count after insertion, so the first reference gets 0
            // and the second gets 1.
            InterfaceRefs.Add(interfaceRef.Name, interfaceRef);
            interfaceRef.PositionID = (uint)(InterfaceRefs.Count - 1);
        }

        public bool IsAssociatedInterfaceRefDefined(IFunctionalElement localDataElement)
        {
           return InterfaceRefs.ContainsKey(localDataElement.Name);
        }

        public void AddLocaDataToAssociatedInterfaceRef(IFunctionalElement localDataElement)
        {
            // Links both ways: the interface ref collects the local data element, and the
            // element's ReferencedObject points back to the ref. The ref must implement
            // IReferenceObjectFunctionalElement and the element IReferenceObjectOwner, or the
            // casts throw.
            if (InterfaceRefs.ContainsKey(localDataElement.Name))
            {
                var interfaceRef = (IReferenceObjectFunctionalElement) InterfaceRefs[localDataElement.Name];
                interfaceRef.AddLocalDataElement((IReferenceObjectOwner)localDataElement);
                ((IReferenceObjectOwner) localDataElement).ReferencedObject = interfaceRef;
            }
            else
            {
                // A local data element can only be attached after AddInterfaceRef has registered a
                // reference under the same name.
                throw new FunctionalSignatureCalculationException("Localdata element " + localDataElement.Name + " was tried to be added to a non existent interface ref");
            }
        }

        public uint GetLocalReferencePosition(string refIdentifier)
        {
            return (uint)InterfaceRefs.GetPosition(refIdentifier);
        }

        /// <summary>
        /// The parent is asked only when it is not an F organisation block; a name the organisation block
        /// lacks returns false without asking further up.
        /// </summary>
        public bool GetDataBlockInformationProvider(string dbIdentifier, out IDataBlockInformationProvider dataBlockInformationProvider)
        {
            var fOrganisationBlock = ParentElement as IFobFunctionalElement;
            if (fOrganisationBlock != null)
            {
                if (fOrganisationBlock.ContainsBlockFEWithName(dbIdentifier))
                {
                    dataBlockInformationProvider =
                        (IDataBlockInformationProvider)fOrganisationBlock.GetDataBlockFEByName(dbIdentifier);
                    return true;
                }
            }
            else if (ParentElement != null)
                return ((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(dbIdentifier, out dataBlockInformationProvider);

            // Reached when the F organisation block has no block of that name, or when there is no
            // parent at all.
            dataBlockInformationProvider = null;
            return false;
        }

        private void AddUsedIoModule(IFunctionalElement child)
        {
            var ioChild = child as IIOModuleUsage;
            if (ioChild != null && ioChild.UsesFModule)
            {
                foreach (var module in ioChild.UsedFModules)
                {
                    if (!m_UsedIOModules.Contains(module))
                        m_UsedIOModules.Add(module);
                }
            }
        }

        private void AddUsedCommunication(IFunctionalElement child)
        {
            var ioChild = child as ICommunicationUsage;
            if (ioChild != null && ioChild.UsesCommunications)
            {
                foreach (var comm in ioChild.UsedFCommunications)
                {
                    if (!m_UsedCommunications.Contains(comm))
                        m_UsedCommunications.Add(comm);
                }
            }
        }

        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            return FBlock;
        }

        IFBlock IBlockFSignatureCalculationDataProvider.GetPlainBlock()
        {
            return PlainFBlock;
        }
        public IFBlock GetFBlockWithInterface()
        {
            return FBlock;
        }

        IFSignatureValue ICodeBlockFSignatureCalculationDataProvider.GetPropagationSignature()
        {
            // PropagationSystemSignature is an int cast to uint, so a negative value wraps; for
            // example, -1 becomes 4294967295.
            return SignatureFactory.CreateFSignatureValue((uint)PropagationSystemSignature);
        }

        int IInterfaceRefsVisualizable.EstimatedInterfaceRefs
        {
            get { return EstimatedInterfaceRefsCount; }
        }
        void IInterfaceRefsVisualizable.VisualizeInterfaceRefs(IVisualizer visualizer, int level)
        {
            visualizer.VisualizeInterfaceRefs(InterfaceRefs, level);
        }
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
        /// <summary>
        /// Both usage flags become true only after AddChildElement has merged a child that reports
        /// modules or communications.
        /// </summary>
        bool IIOModuleUsage.UsesFModule
        {
            get { return m_UsedIOModules.Count > 0; }
        }
        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {
            get { return m_UsedIOModules; }
        }
        public bool UsesCommunications
        {
            get { return m_UsedCommunications.Count > 0; }
        }
        public IEnumerable<IFCommunication> UsedFCommunications
        {
            get { return m_UsedCommunications; }
        }

        private readonly HashSet<IFModule> m_UsedIOModules = new HashSet<IFModule>();
        private readonly HashSet<IFCommunication> m_UsedCommunications = new HashSet<IFCommunication>();
        private OrderedKeyDictionary<string, IFunctionalElement> m_InterfaceRefs;

        public override string ToString()
        {
            // AccessKey is the name taken from the plain block, while the second part uses FBlock,
            // so the two can differ for a coded system block with a plain counterpart.
            return string.Format("Key=({0}), ConcerningBlockName=({1})", AccessKey, FBlock.Name);
        }
    }
}
