/*
 * Wraps one IFDataBlock as a functional element of a container, set up from that block and its
 * name. Every block accessor returns the same DataBlock, and the block signature is read from the
 * element's system signature, so Initialize must run before any of them is used.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProgramStructure;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Represents a DB whose functional elements are framework model elements.
    /// </summary>
    class SystemDataBlockFunctionalElement : BaseFunctionalElement, IDataBlockFunctionalElement, IBlockFSignatureCalculationDataProvider
    {
        public IFDataBlock DataBlock
        {
            get;
            private set;
        }

        /// <summary>
        /// Keyed by Name rather than by a source object.
        /// </summary>
        public override object AccessKey
        {
            get { return Name; }
        }

        public SystemDataBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }

        /// <summary>
        /// A null dataBlock throws on dataBlock.Name after DataBlock has already been set to null.
        /// </summary>
        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, IFDataBlock dataBlock)
        {
            DataBlock = dataBlock;
            base.Initialize(feType, validSignatures, dataBlock.Name);
        }

        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            return DataBlock;
        }

        /// <summary>
        /// No separate plain block exists here, so the same data block serves as both F-block and
        /// plain block.
        /// </summary>
        IFBlock IBlockFSignatureCalculationDataProvider.GetPlainBlock()
        {
            return DataBlock;
        }

        public IFBlock GetFBlockWithInterface()
        {
            return DataBlock;
        }

        IFSignatureValue IBlockFunctionalElement.BlockSignature
        {
            // Only the SystemSignature entry of this element's F-signatures is used.
            get { return GetFElementFSignature(FSignatureType.SystemSignature).SignatureValue; }
        }

        IFBlock IBlockFunctionalElement.FBlock
        {
            get { return DataBlock; }
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast makes the compiler pick the visualizer overload for BaseFunctionalElement.
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }
    }
}
