using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// One organisation block inside a runtime group; its child blocks are sorted by name.
    /// </summary>
    internal sealed class FobFunctionalElement : BaseContainerFunctionalElement<SortedKeyDictionary<string, IBlockFunctionalElement>, string, IBlockFunctionalElement>,
        IFobFunctionalElement, IContainerVisualizable, IFSignatureCalculatableElement, IFobFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Gets the f signature fob
        /// </summary>
        /// <value> The f signature fob. </value>
        public IFSignatureValue FobSignature => GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue;

        /// <summary>
        /// Get the containing runtimegroup
        /// </summary>
        public IRuntimegroupFETree RuntimegroupTree => (IRuntimegroupFETree) ParentElement;

        /// <summary>
        /// A key to access the element container dictionary.
        /// </summary>
        /// <value> The access key. </value>
        /// <seealso cref="BaseFunctionalElement.AccessKey" />
        public override object AccessKey => Name;

        #region IODL block
        /// <summary>
        /// Gets the fobBlock.
        /// </summary>
        /// <value> The fobBlock. </value>
        public IFOrganisationBlock FOrganisationBlock { get; private set; }

        #endregion
        #region Constructor

        /// <summary>
        /// The default of 3 is only a capacity hint for the child dictionary.
        /// </summary>
        public FobFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory,
            SortedKeyDictionary<string, IBlockFunctionalElement> elements, int estimatedCountOfChildrenBlocks = 3)
            : base(parentElement, fSignatureFactory, elements, estimatedCountOfChildrenBlocks)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The block is set after base initialization; until then the EventClass and Priority
        /// getters throw because FOrganisationBlock is null.
        /// </summary>
        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, string baseName,
            IFOrganisationBlock fobBlock)
        {
            Initialize(feType, validSignatures, baseName);
            FOrganisationBlock = fobBlock;
        }

        public void AddBlockFElement(IBlockFunctionalElement fElement)
        {
            AddChildElement(fElement);
        }

        public bool ContainsBlockFEWithName(string name)
        {
            // The lookup uses the block name as the key, the same as AccessKey.
            return HasChildElement(name);
        }

        public ICodeBlockFunctionalElement GetCodeBlockFEByName(string name)
        {
            // Returns null both for an unknown name and for a block of another kind.
            return GetChildElementByIdentifier(name) as ICodeBlockFunctionalElement;
        }

        public IDataBlockFunctionalElement GetDataBlockFEByName(string name)
        {
            return GetChildElementByIdentifier(name) as IDataBlockFunctionalElement;
        }

        /// <summary>
        /// Gets a sorted list of data block signature calculation providers to support bottom-up calculation order.
        /// </summary>
        /// <returns></returns>
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> IFobFSignatureCalculationDataProvider.GetDataBlocksBottomUp()
        {
            // Sorted by PositionID descending, so the block with the highest position is
            // calculated first.
            return Children.OfType<IDataBlockFunctionalElement>().Cast<IFEFSignatureCalculationDataProvider>().OrderByDescending(x => x.PositionID);
        }

        /// <summary>
        /// Gets a sorted list of code block signature calculation providers to support bottom-up calculation order.
        /// </summary>
        /// <returns></returns>
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> IFobFSignatureCalculationDataProvider.GetCodeBlocksBottomUp()
        {
            // Same ordering as the data blocks; only children that can be calculated as blocks are
            // included.
            return Children.OfType<IBlockCalculatableFunctionalElement>().Cast<IFEFSignatureCalculationDataProvider>().OrderByDescending(x => x.PositionID);
        }

        /// <summary>
        /// Gets the fobs additional cyccle time attribute.
        /// </summary>
        /// <value>
        /// The cycle time.
        /// </value>
        int IFobFSignatureCalculationDataProvider.CycleTime =>
            FOrganisationBlock is IFCyclicInterruptOrganisationBlock cyclicBlock
                ? cyclicBlock.CycleTime : 0;

        /// <summary>
        /// Gets the fobs additional subtype attribute.
        /// </summary>
        /// <value>
        /// The event class.
        /// </value>
        string IFobFSignatureCalculationDataProvider.EventClass => FOrganisationBlock.Subtype;

        /// <summary>
        /// Gets the fobs additional phaseshift attribute.
        /// </summary>
        /// <value>
        /// The phaseshift.
        /// </value>
        int IFobFSignatureCalculationDataProvider.PhaseShift =>
            FOrganisationBlock is IFCyclicInterruptOrganisationBlock cyclicBlock
                ? cyclicBlock.Phaseshift : 0;

        /// <summary>
        /// Gets the fobs additional priority attribute.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        int IFobFSignatureCalculationDataProvider.Priority => FOrganisationBlock.Priority;

        /// <summary>
        /// The calculator is chosen by the runtime type, so any subtype would need its own
        /// registration.
        /// </summary>
        bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory,
            FSignatureTypeGroup fSignatureTypeGroup)
        {
            return fSignatureCalculatorFactory.GetCalculator(GetType()).Calculate(this, fSignatureTypeGroup);
        }

        void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
        {
            visualizer.VisualizeChildren(Children, level);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast picks the visualizer overload for organisation blocks.
            visualizer.Visualize((IFobFunctionalElement)this, level);
        }

        /// <summary>
        /// Gives the same value as FobSignature; both read the element signature.
        /// </summary>
        public IFSignatureValue BlockSignature
        {
            get { return GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue; }
        }

        public IFBlock FBlock
        {
            get { return this.FOrganisationBlock; }
        }

        #endregion
    }
}
