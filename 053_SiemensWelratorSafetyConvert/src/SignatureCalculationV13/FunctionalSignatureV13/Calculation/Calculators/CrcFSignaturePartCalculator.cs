/*
 * Computes a part's signature as one CRC over all its sub-parts. A single CRC object is passed by
 * ref to each sub-part in turn, so every contribution extends the same running CRC. End is called
 * once, after the loop, and its return value is the result.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class CrcFSignaturePartCalculator : BaseFSignaturePartCalculator
    {
        public CrcFSignaturePartCalculator(
            IFSignatureCalculatorFactory calculatorFactory,
            IFSignatureFactory signatureFactory)
            : base(calculatorFactory, signatureFactory)
        {
        }

        public override IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup)
        {
            var result = FSignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            // Cast throws at the first sub-part that is not IFSignaturePartCalculatable. If Parts
            // is empty, the fresh CRC goes straight to End.
            foreach (var subPart in part.Parts.Cast<IFSignaturePartCalculatable>())
            {
                subPart.AddCalculationValue(CalculatorFactory, signatureTypeGroup, ref result);
            }

            return result.CalcFuncSigCRC_End();
        }
    }
}
