/*
 * Represents one organisation block as a container whose child blocks are keyed by name. It hands
 * the block's data to signature calculation through explicit provider members: cycle time, phase
 * shift, event class, priority, and data and code blocks by descending PositionID. Building it
 * takes two steps. FOrganisationBlock stays null until Initialize runs, so the provider members
 * that read it need Initialize first. Calculation goes to whatever calculator the factory returns
 * for this runtime type.
 */
using System.Linq;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// One organisation block inside a runtime group; its child blocks are sorted by name.
    /// </summary>
    internal sealed class FobFunctionalElement : BaseContainerFunctionalElement<SortedKeyDictionary<string, IBlockFunctionalElement>, string, IBlockFunctionalElement>,
        IFobFunctionalElement, IFSignatureCalculatableElement, IFobFSignatureCalculationDataProvider
    {
        public IFSignatureValue FobSignature
        {
            get { return GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue; }
        }

        public IRuntimegroupFETree RuntimegroupTree
        {
            // The cast throws if the parent given to the constructor is not an
            // IRuntimegroupFETree.
            get { return (IRuntimegroupFETree)ParentElement; }
        }

        public override object AccessKey
        {
            get { return Name; }
        }

        public IFOrganisationBlock FOrganisationBlock { get; private set; }

        /// <summary>
        /// The default of 3 is only a capacity hint for the child dictionary.
        /// </summary>
        public FobFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory, int estimatedCountOfChildrenBlocks = 3)
            : base(parentElement, fSignatureFactory, estimatedCountOfChildrenBlocks)
        {
        }

        /// <summary>
        /// Runs the base initialization first, then stores the block that the provider members and
        /// FBlock read.
        /// </summary>
        public void Initialize(FunctionalElementType feType, int validSignatures, string baseName, IFOrganisationBlock fobBlock)
        {
            Initialize(feType, validSignatures, baseName);
            FOrganisationBlock = fobBlock;
        }

        public bool ContainsBlockFEWithName(string name)
        {
            return HasChildElement(name);
        }

        /// <summary>
        /// Returns null both when no child has that name and when the child is not a data block.
        /// </summary>
        public IDataBlockFunctionalElement GetDataBlockFEByName(string name)
        {
            return GetChildElementByIdentifier(name) as IDataBlockFunctionalElement;
        }

        /// <summary>
        /// Data blocks by PositionID descending, so the block with the highest position is
        /// calculated first (bottom-up).
        /// </summary>
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> IFobFSignatureCalculationDataProvider.GetDataBlocksBottomUp()
        {
            // OrderByDescending is a stable sort, so children with equal PositionIDs keep their
            // child order. For example, PositionIDs 1, 4 and 2 come out as 4, 2, 1.
            return Children.OfType<IDataBlockFunctionalElement>().Cast<IFEFSignatureCalculationDataProvider>().OrderByDescending(x => x.PositionID);
        }

        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> IFobFSignatureCalculationDataProvider.GetCodeBlocksBottomUp()
        {
            // Selects the children that implement IBlockCalculatableFunctionalElement. A child
            // that is also a data block would appear in both lists.
            return Children.OfType<IBlockCalculatableFunctionalElement>().Cast<IFEFSignatureCalculationDataProvider>().OrderByDescending(x => x.PositionID);
        }

        int IFobFSignatureCalculationDataProvider.CycleTime
        {
            get
            {
                // An organisation block that is not a cyclic interrupt block gives 0 here, and
                // gives 0 for the phase shift as well.
                var cyclicBlock = FOrganisationBlock as IFCyclicInterruptOrganisationBlock;
                return cyclicBlock != null ? cyclicBlock.CycleTime : 0;
            }
        }

        string IFobFSignatureCalculationDataProvider.EventClass
        {
            // Read straight from the block, so a call before Initialize finds FOrganisationBlock
            // null.
            get { return FOrganisationBlock.Subtype; }
        }

        int IFobFSignatureCalculationDataProvider.PhaseShift
        {
            get
            {
                var cyclicBlock = FOrganisationBlock as IFCyclicInterruptOrganisationBlock;
                return cyclicBlock != null ? cyclicBlock.Phaseshift : 0;
            }
        }

        int IFobFSignatureCalculationDataProvider.Priority
        {
            get { return FOrganisationBlock.Priority; }
        }

        bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // GetType() passes FobFunctionalElement, so the factory picks the calculator
            // registered for this class.
            return fSignatureCalculatorFactory.GetCalculator(GetType()).Calculate(this, fSignatureTypeGroup);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast chooses the visualizer overload for IFobFunctionalElement.
            visualizer.Visualize((IFobFunctionalElement)this, level);
        }

        /// <summary>
        /// Gives the same value as FobSignature; both read the element signature.
        /// </summary>
        public IFSignatureValue BlockSignature
        {
            get { return GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue; }
        }

        /// <summary>
        /// The same object as FOrganisationBlock, seen as a plain block, and null until Initialize.
        /// </summary>
        public IFBlock FBlock
        {
            get { return FOrganisationBlock; }
        }
    }
}
