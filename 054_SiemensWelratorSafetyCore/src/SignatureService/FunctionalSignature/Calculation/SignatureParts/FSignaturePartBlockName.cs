/*
 * Signature part whose value is the CRC of the block name alone, contributed once it has been
 * calculated.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using Calculators.Factories;
    using Factories;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartBlockName : FSignaturePartToCalculate
    {
        public FSignaturePartBlockName(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IBlockFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.PlainBlockName))
        {
        }

        public override bool HasPartSignature
        {
            // Follows m_SignatureValue.HasValue, so the base AddCalculationValue adds the name CRC
            // to the parent only when that value has one.
            get { return m_SignatureValue.HasValue; }
        }

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            var crcCalculator = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
            // ConcerningElement must be an IBlockFSignatureCalculationDataProvider or the cast
            // throws. A fresh calculator receives only the block name and is then ended, so equal
            // names give equal values.
            crcCalculator.CalcFuncSigCRC_NextValue(((IBlockFSignatureCalculationDataProvider)ConcerningElement).GetFBlock().Name);
            m_SignatureValue = crcCalculator.CalcFuncSigCRC_End();
            return true;
        }
    }
}
