/*
 * Stands in the functional-element tree for a code block whose compile signature is calculated.
 * Initialize binds it to an F code block and gives it a prefixed name, and BlockSignature reads
 * the CompileSignature entry from the element's signatures. The input and output expectations are
 * forwarded unchanged to the provider given at construction. The same source block is handed out
 * as the F block, the plain block and the interface block.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal sealed class CompileSignatureCodeBlockFunctionalElement : BaseFunctionalElement, ICompileSignatureCodeBlockFunctionalElement, IBlockFunctionalElement, IFunctionalElement, IBlockFSignatureCalculationDataProvider, IBlockInterfaceFSignatureCalculationDataProvider, IFEFSignatureCalculationDataProvider, IFSignatureCalculationDataProvider, IFECSignatureCalculationDataProvider
    {
        private IFCodeBlock SourceBlock { get; set; }
        private readonly IFECSignatureCalculationDataProvider m_SignatureCalculationDataProvider;
        public CompileSignatureCodeBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory,
            IFECSignatureCalculationDataProvider signatureCalculationDataProvider) : base(parent, fSignatureFactory)
        {
            // The expectation provider is mandatory, because both expectation methods delegate to
            // it without any further check.
            m_SignatureCalculationDataProvider = signatureCalculationDataProvider ?? throw new System.ArgumentNullException("signatureCalculationDataProvider");
        }

        /// <summary>
        /// Null until Initialize has run, since SourceBlock is only assigned there.
        /// </summary>
        public IFBlock FBlock
        {
            get { return SourceBlock; }
        }
        /// <summary>
        /// Looks up the CompileSignature entry, whereas the code block element uses the block type
        /// signature.
        /// </summary>
        public IFSignatureValue BlockSignature
        {
            get { return GetFElementFSignature(FSignatureType.CompileSignature).SignatureValue; }
        }
        public override object AccessKey
        {
            get { return Name; }
        }

        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, IFCodeBlock sourceBlock)
        {
            // Must come before the base call, and sourceBlock must be non-null because its Name is
            // read to build the element name.
            SourceBlock = sourceBlock;
            base.Initialize(feType, validSignatures, "CS_" + sourceBlock.Name); //add prefix to be able to differentiate between cs elements and normal CB-Elements as AK is just the name and  some methods will work with name only. 
        }

        /// <summary>
        /// The expectations are returned exactly as the provider gives them; no filtering or
        /// caching happens here.
        /// </summary>
        IEnumerable<ICodeBlockExpectationDataElement> IFECSignatureCalculationDataProvider.GetInputExpectations()
        {
            return m_SignatureCalculationDataProvider.GetInputExpectations();
        }

        IEnumerable<ICodeBlockExpectationDataElement> IFECSignatureCalculationDataProvider.GetOutputExpectations()
        {
            return m_SignatureCalculationDataProvider.GetOutputExpectations();
        }

        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            return FBlock;
        }

        IFBlock IBlockFSignatureCalculationDataProvider.GetPlainBlock()
        {
            return FBlock; //will always be a plain block
        }
        public IFBlock GetFBlockWithInterface()
        {
            return FBlock;
        }
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

    }
}
