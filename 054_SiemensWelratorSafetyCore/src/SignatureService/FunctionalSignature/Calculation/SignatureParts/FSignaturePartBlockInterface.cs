/*
 * Signature part for the interface of a block. PerformCalculatePart passes a fresh CRC calculator
 * and the block with interface to the injected block-interface calculator, and stores its result
 * as this part's signature value. The visualization members and ValueElements query the external
 * child container for the value elements of that same block, and they run the query again on each
 * access.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Calculators.Factories;
    using Factories;
    using Interface;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartBlockInterface : FSignaturePartToCalculate, IPartValueElementsProvider
    {
        private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
        private readonly IPartValueElementsContainer m_ChildContainerExternal;

        public FSignaturePartBlockInterface(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator, IPartValueElementsContainer childContainerExternal)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.Interface))
        {
            if (blockInterfaceSignatureCalculator == null)
            {
                throw new ArgumentNullException("blockInterfaceSignatureCalculator");
            }
            m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
            m_ChildContainerExternal = childContainerExternal;
        }

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            // Only an element that provides a block with interface can be calculated; otherwise
            // false is returned and the signature value is left as it was.
            if (ConcerningElement is IBlockInterfaceFSignatureCalculationDataProvider)
            {
                // Each calculation gets its own calculator from the factory for the requested type
                // group, so no CRC state is shared with other parts.
                var crcCalculator = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
                m_SignatureValue = m_BlockInterfaceSignatureCalculator.CalculateInterfaceSignature(crcCalculator, ((IBlockInterfaceFSignatureCalculationDataProvider)ConcerningElement).GetFBlockWithInterface(), signatureTypeGroup);
                return true;
            }
            return false;
        }

        protected override bool HasDataForVisualization
        {
            // These members cast ConcerningElement directly, so they throw InvalidCastException
            // for an element that is not an IBlockInterfaceFSignatureCalculationDataProvider.
            get { return m_ChildContainerExternal.GetValueElements(((IBlockInterfaceFSignatureCalculationDataProvider)ConcerningElement).GetFBlockWithInterface()).Any(); }
        }

        protected override string DataForVisualization
        {
            get
            {
                // Each element is rendered with ToString, and the results are joined by a comma, a
                // space and a newline.
                return string.Join(", \n", m_ChildContainerExternal.GetValueElements(((IBlockInterfaceFSignatureCalculationDataProvider)ConcerningElement).GetFBlockWithInterface()).Select(t => t.ToString()));
            }
        }

        public IEnumerable<IVisualizationFormatterConsumer> ValueElements
        {
            get { return m_ChildContainerExternal.GetValueElements(((IBlockInterfaceFSignatureCalculationDataProvider)ConcerningElement).GetFBlockWithInterface()); }
        }
    }
}
