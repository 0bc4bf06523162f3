/*
 * Computes a part's signature as one CRC over all of its child elements: every child feeds the
 * same CRC object in list order, and the result is whatever End returns once at the end.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class CrcFSignaturePartCalculator : BaseFSignaturePartCalculator
    {
        public CrcFSignaturePartCalculator(IFSignatureCalculatorFactory calculatorFactory, IFSignatureFactory signatureFactory)
            : base(calculatorFactory, signatureFactory)
        { }

        public override IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup)
        {
            IFSignatureCrc currSigValue = this.FSignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            foreach (IFSignaturePartCalculatable elem in part.Parts)
            {
                // Begin is never called here, so all children accumulate into one running CRC; ref
                // lets a child replace the CRC object, and End runs on that replacement, or on the
                // fresh CRC when there are no children.
                elem.AddCalculationValue(this.CalculatorFactory, signatureTypeGroup, ref currSigValue);
            }

            // calculated CRC
            return currSigValue.CalcFuncSigCRC_End(part.MayHaveZeroValue);
        }
    }
}
