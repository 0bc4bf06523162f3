/*
 * Computes a part's signature value as a sum of one CRC per sub-part. A running total starts at
 * zero, and a single CRC object is shared across all sub-parts. For each sub-part, Begin is
 * called, the sub-part feeds the CRC through a ref parameter, End is called, and the CRC's current
 * value is added to the total. An empty Parts list returns zero.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class AdditionFSignaturePartCalculator : BaseFSignaturePartCalculator
    {
        public AdditionFSignaturePartCalculator(
            IFSignatureCalculatorFactory calculatorFactory,
            IFSignatureFactory signatureFactory)
            : base(calculatorFactory, signatureFactory)
        {
        }

        public override IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup)
        {
            var result = FSignatureFactory.CreateFSignatureValue(0);
            var crcValue = FSignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            foreach (var subPart in part.Parts.Cast<IFSignaturePartCalculatable>())
            {
                crcValue.CalcFuncSigCRC_Begin();
                subPart.AddCalculationValue(CalculatorFactory, signatureTypeGroup, ref crcValue);
                crcValue.CalcFuncSigCRC_End();

                // CurrentValue is read after End, so each sub-part adds its own finished CRC: with
                // two sub-parts, the result is zero plus the first CRC plus the second.
                result.Add(crcValue.CurrentValue);
            }

            return result;
        }
    }
}
