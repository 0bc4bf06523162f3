/*
 * Extends the first version of the UDT interface signature part with two changes: which signature
 * type groups it takes part in, and how the UDT interface definition signature is computed. Both
 * happen through overrides of the inherited hooks, so the base class still drives the calculation
 * flow.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.DHO;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    internal class FSignaturePartUdtInterfaceV2 : FSignaturePartUdtInterfaceV1
    {
        public FSignaturePartUdtInterfaceV2(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, 
            IFEFSignatureCalculationDataProvider fElement, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory,
                IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator) : base(signaturePartFactory, fSignatureFactory, fElement, blockInterfaceSignatureCalculatorFactory,
                blockInterfaceSignatureCalculator)
        {
        }

        /// <summary>
        /// Any group other than the three listed here returns false, so this part is left out of
        /// that signature calculation.
        /// </summary>
        protected override bool IsCalculationRelevant(FSignatureTypeGroup signatureTypeGroup)
        {
            return signatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64 ||
                   signatureTypeGroup == FSignatureTypeGroup.CompileSignature ||
                   signatureTypeGroup == FSignatureTypeGroup.FunctionalSignature;
        }

        protected override IFSignatureValue CalculateUdtInterfaceDefintionSignature(IFSignatureCrc crcCalculator, IUdt udt)
        {
            // Each call replaces the field with a new ValueDatas, so the calculator gets a fresh
            // instance rather than the one from a previous UDT.
            m_ValueDatas = new ValueDatas();
            // The factory builds the definition calculator around the injected block interface
            // calculator, and the value-aware method also records value data into m_ValueDatas.
            return m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceDefinitionSignatureCalculator(m_BlockInterfaceSignatureCalculator).CalculateUdtInterfaceSignatureWithValue(crcCalculator, udt, m_ValueDatas);
        }
    }
}
