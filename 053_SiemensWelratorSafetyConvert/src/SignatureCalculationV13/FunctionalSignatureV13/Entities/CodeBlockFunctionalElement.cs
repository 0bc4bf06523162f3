/*
 * Models a code block as a container of functional elements. It holds the block's children, its
 * interface references and the F modules that its children use. Call Initialize after construction
 * with the source block, because the name, the identity value and the F block all derive from that
 * source block. Global references go to a per-block handler that belongs to the runtime group tree
 * of the parent F organisation block. Interface references are numbered by insertion order and
 * later linked to local data elements. Data block lookups go up the parent chain until they reach
 * an F organisation block.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Children are kept in an ordered dictionary keyed by AccessKey, which is the element's Name.
    /// </summary>
    internal class CodeBlockFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>, object, IFunctionalElement>,
        ICodeBlockFunctionalElement,
        ICodeBlockFSignatureCalculationDataProvider,
        IBlockFSignatureCalculationDataProvider,
        IInterfaceRefsVisualizable,
        IIOModuleUsage
    {
        /// <summary>
        /// Created lazily by InterfaceRefs, so it stays null until the first interface ref
        /// operation.
        /// </summary>
        private OrderedKeyDictionary<string, IFunctionalElement> m_InterfaceRefs;
        /// <summary>
        /// Holds the union of the F modules used by the children. It is filled by AddChildElement
        /// and created lazily.
        /// </summary>
        private HashSet<IFModule> m_UsedIOModules;
        public Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension SourceBlock { get; private set; }

        /// <summary>
        /// The first access creates the dictionary, pre-sized from EstimatedInterfaceRefsCount.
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
        /// Reports whether the dictionary exists, not whether it has entries. Calling
        /// IsAssociatedInterfaceRefDefined alone creates it, so this can be true while the
        /// dictionary is still empty.
        /// </summary>
        public bool HasInterfaceRefs
        {
            get { return m_InterfaceRefs != null; }
        }

        /// <summary>
        /// Returns null until some interface ref operation has created the dictionary.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IFunctionalElement> InterfaceRefsEnumerable
        {
            get { return m_InterfaceRefs; }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the parent is not an F organisation block. The
        /// runtime group members below depend on it.
        /// </summary>
        public IFobFunctionalElement FOrganisationBlock
        {
            get
            {
                return (IFobFunctionalElement) ParentElement;
            }
        }

        public virtual IRuntimegroupFETree RuntimegroupTree
        {
            get
            {
                return FOrganisationBlock.RuntimegroupTree;
            }
        }

        /// <summary>
        /// Looked up by this block's Name each time it is read, so it needs Initialize to have set
        /// the name.
        /// </summary>
        public virtual IDedicatedReferenceHandler DedicatedReferenceHandler
        {
            get
            {
                return RuntimegroupTree.GlobalReferences.GetDedicatedReferenceList(Name);
            }
        }

        public override object AccessKey
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Always the source block's own F block, even when a plain block exists (compare
        /// PlainFBlock).
        /// </summary>
        public IFBlock FBlock
        {
            get
            {
                return SourceBlock.FBlock;
            }
        }

        /// <summary>
        /// For a coded system block that has a plain block, this uses the plain block's F block, so
        /// the name and the identity value come from the plain block. Otherwise it falls back to
        /// the source block's F block.
        /// </summary>
        private IFBlock PlainFBlock
        {
            get
            {
                IFCodedSystemBlock codedBlock = SourceBlock as IFCodedSystemBlock;
                if (codedBlock != null && codedBlock.HasPlainBlock)
                {
                    return codedBlock.PlainBlock.FBlock;
                }
                return SourceBlock.FBlock;
            }
        }

        protected override IFSignatureValue IdentityValue
        {
            get { return CalcIdentityValue(); }
        }

        /// <summary>
        /// The block type signature value taken from this element's signatures.
        /// </summary>
        public virtual IFSignatureValue BlockSignature
        {
            get
            {
                return GetFElementFSignature(FSignatureType.BlockTypeSignature).SignatureValue;
            }
        }

        public IFunctionalElement FlowFunctionalElement { get; private set; }

        public int PropagationSystemSignature 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// The estimated children count is capped at 1000 and then halved with integer division.
        /// For example, the default of 3 gives 1 and an estimate of 5000 gives 500.
        /// </summary>
        private int EstimatedInterfaceRefsCount
        {
            get { return Math.Min(m_EstimatedChildrenCount, 1000) / 2; }
        }

        public CodeBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, int estimatedChildrenCount = 3)
            : base(parent, fSignatureFactory, estimatedChildrenCount)
        {
        }

        /// <summary>
        /// SourceBlock must be assigned before the base Initialize call, because PlainFBlock reads
        /// it to supply the element name.
        /// </summary>
        public void Initialize(FunctionalElementType feType, int validSignatures, Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension sourceBlock, IFunctionalElement flowFunctionalElement)
        {
            SourceBlock = sourceBlock;
            FlowFunctionalElement = flowFunctionalElement;
            Initialize(feType, validSignatures, PlainFBlock.Name);
        }

        /// <summary>
        /// Collects the child's F modules before the child is added to the container.
        /// </summary>
        public override uint AddChildElement(IFunctionalElement child)
        {
            AddUsedIoModule(child);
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

        /// <summary>
        /// The ref gets its insertion index as PositionID, computed after the Add: the first ref
        /// gets 0, the second 1, and so on.
        /// </summary>
        public void AddInterfaceRef(IFunctionalElement interfaceRef)
        {
            InterfaceRefs.Add(interfaceRef.Name, interfaceRef);
            interfaceRef.PositionID = (uint) (InterfaceRefs.Count - 1);
        }

        public bool IsAssociatedInterfaceRefDefined(IFunctionalElement localDataElement)
        {
            return InterfaceRefs.ContainsKey(localDataElement.Name);
        }

        /// <summary>
        /// Links the two elements in both directions: the ref records the local data element, and
        /// the element points back to the ref. The stored ref must be a
        /// ReferenceObjectFunctionalElement, and the element must implement IReferenceObjectOwner,
        /// or a cast throws. A name with no matching ref raises
        /// FunctionalSignatureCalculationException.
        /// </summary>
        public void AddLocaDataToAssociatedInterfaceRef(IFunctionalElement localDataElement)
        {
            if (InterfaceRefs.ContainsKey(localDataElement.Name))
            {
                ReferenceObjectFunctionalElement refObj = (ReferenceObjectFunctionalElement)InterfaceRefs[localDataElement.Name];
                refObj.AddLocalDataElement((IReferenceObjectOwner)localDataElement);
                ((IReferenceObjectOwner)localDataElement).ReferencedObject = refObj;
            }
            else
            {
                throw new FunctionalSignatureCalculationException("Localdata element " + localDataElement.Name + " was tried to be added to a non existent interface ref");
            }
        }

        public uint GetLocalReferencePosition(string refIdentifier)
        {
            return (uint)InterfaceRefs.GetPosition(refIdentifier);
        }

        public bool GetDataBlockInformationProvider(string dbIdentifier, out IDataBlockInformationProvider dataBlockInformationProvider)
        {
            // A parent that is not an F organisation block is asked in turn. Without a parent the
            // lookup returns false.
            IFobFunctionalElement fOrganisationBlock = ParentElement as IFobFunctionalElement;
            // An F organisation block parent answers directly. A name it does not contain returns
            // false without looking further up.
            if (fOrganisationBlock != null)
            {
                if (fOrganisationBlock.ContainsBlockFEWithName(dbIdentifier))
                {
                    dataBlockInformationProvider = (IDataBlockInformationProvider) fOrganisationBlock.GetDataBlockFEByName(dbIdentifier);
                    return true;
                }
            }
            else if (ParentElement != null)
            {
                // Any other parent is cast to a code block element and asked recursively.
                return ((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(dbIdentifier, out dataBlockInformationProvider);
            }
            dataBlockInformationProvider = null;
            return false;
        }

        /// <summary>
        /// The identity is an order-invariant CRC over the plain block's name only.
        /// </summary>
        private IFSignatureValue CalcIdentityValue()
        {
            IFSignatureCrc sigCalc = SignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            sigCalc.CalcFuncSigCRC_NextValue(PlainFBlock.Name);
            return sigCalc.CurrentValue;
        }

        /// <summary>
        /// Children without F modules are ignored. Modules used by several children are stored
        /// once.
        /// </summary>
        private void AddUsedIoModule(IFunctionalElement child)
        {
            IIOModuleUsage IOModuleUsage = child as IIOModuleUsage;
            if (IOModuleUsage != null && IOModuleUsage.UsesFModule)
            {
                foreach (IFModule module in IOModuleUsage.UsedFModules)
                {
                    // The Contains check has no effect on the result, because HashSet.Add already
                    // skips duplicates.
                    if (!UsedIOModules.Contains(module))
                    {
                        UsedIOModules.Add(module);
                    }
                }
            }
        }

        private HashSet<IFModule> UsedIOModules
        {
            get
            {
                if (m_UsedIOModules == null)
                {
                    m_UsedIOModules = new HashSet<IFModule>();
                }
                return m_UsedIOModules;
            }
        }

        #region IBlockFSignatureCalculationDataProvider members

        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            return FBlock;
        }
        
        #endregion

        #region ICodeBlockFSignatureCalculationDataProvider members

        /// <summary>
        /// The int property is cast to uint when it is wrapped as a signature value.
        /// </summary>
        IFSignatureValue ICodeBlockFSignatureCalculationDataProvider.GetPropagationSignature()
        {
            return SignatureFactory.CreateFSignatureValue((uint)PropagationSystemSignature);
        }


        #endregion

        #region IInterfaceRefsVisualizable members

        int IInterfaceRefsVisualizable.EstimatedInterfaceRefs
        {
            get { return EstimatedInterfaceRefsCount; }
        }

        void IInterfaceRefsVisualizable.VisualizeInterfaceRefs(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.VisualizeInterfaceRefs(InterfaceRefs, level);
        }

        /// <summary>
        /// Passing this as the concrete type selects the code block overload of the visualizer.
        /// </summary>
        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

        #endregion

        #region IIOModuleUsage members

        /// <summary>
        /// False until a child that uses F modules has been added. Reading UsedFModules first only
        /// creates an empty set, so this stays false.
        /// </summary>
        bool IIOModuleUsage.UsesFModule
        {
            get
            {
                return m_UsedIOModules != null && m_UsedIOModules.Count > 0;
            }
        }

        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {
            get { return UsedIOModules; }
        }

        #endregion
    }
}
