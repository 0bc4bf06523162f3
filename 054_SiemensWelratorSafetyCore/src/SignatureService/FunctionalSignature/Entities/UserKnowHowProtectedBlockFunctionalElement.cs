using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// This FunctionalElement is used for a code block elements that own user knowhow protection.
    /// </summary>
    internal class UserKnowHowProtectedBlockFunctionalElement 
        : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>, object, IFunctionalElement>, IUserKnowHowProtectedBlockFunctionalElement,
        IIOModuleUsage, ICommunicationUsage, IBlockFSignatureCalculationDataProvider
    {
        #region Fields

        /// <summary>
        /// Stores the ordered inteface references of the known how protected block element.
        /// </summary>
        private OrderedKeyDictionary<string, IFunctionalElement> m_InterfaceRefs;

        #endregion Fields

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserKnowHowProtectedBlockFunctionalElement"/> class.
        /// </summary>
        /// <param name="parent">The parent ICodeBlockFunctionalElement of this instance.</param>
        /// <param name="fSignatureFactory">The corresponding fSignature factory.</param>
        /// <param name="fBlock">The corresponding F block.</param>
        /// <param name="usedFModules">List of used  f modules.</param>
        /// <param name="usedFCommunications">List of used f communications.</param>
        /// <param name="elements">The matching identifications and FunctionalElements.</param>
        public UserKnowHowProtectedBlockFunctionalElement (IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, IFBlock fBlock, IEnumerable<IFModule> usedFModules, IEnumerable<IFCommunication> usedFCommunications, OrderedKeyDictionary<object, IFunctionalElement> elements)
            : base(parent, fSignatureFactory, elements, (int) FunctionalElementType.UserKnowHowProtectedBlock)
        {
            // Null collections are rejected here so that UsesFModule and UsesCommunications can
            // call Any() without a null check; an empty sequence is allowed and makes both report
            // false.
            FBlock = fBlock ?? throw new ArgumentNullException(paramName: nameof(fBlock));
            UsedFModules = usedFModules ?? throw new ArgumentNullException(paramName: nameof(usedFModules));
            UsedFCommunications = usedFCommunications ?? throw new ArgumentNullException(paramName: nameof(usedFCommunications));
        }

        #endregion ctor

        #region Properties

        /// <summary>
        /// Created on first access only, so HasInterfaceRefs stays false until something reads or
        /// adds through this property.
        /// </summary>
        private OrderedKeyDictionary<string, IFunctionalElement> InterfaceRefs
            =>
            m_InterfaceRefs
            ?? (m_InterfaceRefs = new OrderedKeyDictionary<string, IFunctionalElement>());

        /// <summary>
        /// Gets a value indicating whether interface refs are available.
        /// The backling collection will be instantiated on the first call of the InterfaceRefs property.
        /// This property can be used in order to check for available interface ref elements without
        /// instantiating the backling collection.
        /// </summary>
        public bool HasInterfaceRefs
        {
            // Reads the field, not InterfaceRefs, so checking for interface refs never creates the
            // collection as a side effect.
            get { return m_InterfaceRefs != null; }
        }

        /// <summary>
        /// Gets or sets the reference system signature impact debug string.
        /// </summary>
        public string ReferenceSystemSignatureImpactDebugString { get; set; }

        /// <summary>
        /// Gets the corresponding KnowHow protected functional signature.
        /// </summary>
        public IKnowHowProtectedFunctionalSignature GetKnowHowProtectedFunctionalSignature() =>
            FBlock.GetSupplement<IBlockSignatureSupplementInternal>().GetKnowHowProtectedFunctionalSignature();

        /// <summary>
        /// Gets the interface ref elements enumerable.
        /// </summary>
        public IEnumerable<IFunctionalElement> InterfaceRefsEnumerable
        {
            // Returns the raw field, which is null until the first interface ref is added; callers
            // should check HasInterfaceRefs first.
            get { return m_InterfaceRefs; }
        }

        /// <summary>
        /// Gets the non coded FBlock.
        /// </summary>
        private IFBlock PlainFBlock
        {
            // Assemblies that carry a coded system block resolve to their plain block; every other
            // block, and a coded block without a plain block, falls back to FBlock itself.
            get
            {
                // The FBlock in a system block assembly is the coded block. Hence in order to get to the uncoded
                // block which is wanted within the function signature calculation, it is required the use
                // the getter of the assemblies (system) block's plain block extension.
                if (this.FBlock.FBlockExtension is IFCodedSystemBlock codedSystemBlock
                    && codedSystemBlock.HasPlainBlock)
                {
                    // The plain block is what the signature calculation needs; using the coded
                    // block here would yield different names and signatures.
                    return codedSystemBlock.PlainBlock.FBlock;
                }

                return this.FBlock;
            }
        }

        /// <summary>
        /// Gets the fob.
        /// </summary>
        private IFobFunctionalElement FOrganisationBlock
            => (IFobFunctionalElement)ParentElement;

        /// <summary>
        /// Gets the current RuntimegroupTree.
        /// </summary>
        private IRuntimegroupFETree RuntimegroupTree
            => FOrganisationBlock.RuntimegroupTree;

        /// <summary>
        /// Gets the name of the container functional element.
        /// </summary>
        public override string Name => m_BaseName;

        /// <summary>
        /// Gets the AccessKey.
        /// </summary>
        public override object AccessKey => Name;

        /// <summary>
        /// Gets the value of block signature.
        /// </summary>
        public IFSignatureValue BlockSignature
            => this.GetFElementFSignature(FSignatureType.BlockTypeSignature).SignatureValue;

        /// <summary>
        /// Gets the corresponding FBlock.
        /// </summary>
        public IFBlock FBlock { get; }

        #endregion Properties

        #region FunctionalElement methods

        /// <summary>
        /// Initializes the FunctionalElement.
        /// </summary>
        /// <param name="feType">Type of the FunctionalElement.</param>
        /// <param name="validSignatures">Type of the valid signatures.</param>
        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures)
        {
            // The element is named after the plain block, so a coded assembly and its uncoded form
            // get the same name and AccessKey.
            Initialize(feType, validSignatures, PlainFBlock.Name);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the dedicated reference handler of this block.
        /// </summary>
        public IDedicatedReferenceHandler DedicatedReferenceHandler
        {
            get
            {
                // The lookup key is Name, which comes from the plain block name given at
                // Initialize, so Initialize must run before this is used.
                return this.RuntimegroupTree.GlobalReferences.GetDedicatedReferenceList(this.Name);
            }
        }

        /// <summary>
        /// Adds the stored interface reference to the know how protected block element.
        /// </summary>
        /// <param name="interfaceRef">The interface reference.</param>
        public void AddStoredInterfaceRef(IFunctionalElement interfaceRef)
        {
            // Add keys on the interface ref's name, so a name must not be added twice; the
            // position and reference registration below happen only if this add succeeds.
            this.InterfaceRefs.Add(interfaceRef.Name, interfaceRef);
            // PositionID is the zero-based insertion index: the first ref gets 0, the third gets
            // 2. This relies on Add appending, so refs must be added in interface order.
            interfaceRef.PositionID = (uint)(this.InterfaceRefs.Count - 1);
            // The ref is also registered as referenced by this block, so that signature references
            // can resolve it.
            this.DedicatedReferenceHandler.AddReferencedElement(interfaceRef);
        }

        #endregion Public Methods

        #region IBlockFSignatureCalculationDataProvider Members

        /// <summary>
        /// Gets the FBlock.
        /// </summary>
        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            // The calculation gets the coded block here, while GetPlainBlock gives the uncoded
            // one; the two differ only for coded system blocks with a plain block.
            return this.FBlock;
        }

        /// <summary>
        /// Gets the Plain FBlock.
        /// </summary>
        IFBlock IBlockFSignatureCalculationDataProvider.GetPlainBlock()
        {
            return this.PlainFBlock;
        }

        /// <summary>
        /// Gets the F block with interface.
        /// </summary>
        public IFBlock GetFBlockWithInterface()
        {
            // The interface is taken from FBlock as it stands, not from the plain block.
            return this.FBlock;
        }

        #endregion

        #region Operations

        /// <summary>
        /// Visualizes the FunctionalSignatureProvider.
        /// </summary>
        /// <param name="visualizer">The visualizer instance.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

        #endregion Operations

        #region IIOModuleUsage Members

        /// <summary>
        /// Gets a value indicating whether this instance is really using an fmodule (not simulating an fmodule usage).
        /// </summary>
        public bool UsesFModule => this.UsedFModules.Any();

        /// <summary>
        /// Gets the used f modules.
        /// </summary>
        public IEnumerable<IFModule> UsedFModules { get; }

        #endregion

        #region ICommunicationUsage Members

        /// <summary>
        /// Gets a value indicating whether this instance really uses commnication.
        /// </summary>
        public bool UsesCommunications => this.UsedFCommunications.Any();

        /// <summary>
        /// Gets the used F communications.
        /// </summary>
        public IEnumerable<IFCommunication> UsedFCommunications { get; }

        #endregion
    }
}
