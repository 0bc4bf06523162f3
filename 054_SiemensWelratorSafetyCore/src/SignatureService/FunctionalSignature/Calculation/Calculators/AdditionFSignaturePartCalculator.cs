/*
 * Computes a part's signature value as the sum of one CRC per child element. A single CRC object
 * is reset for each child, filled by that child and closed, and its current value is then added to
 * a running total that starts at zero. A part with no children therefore yields zero.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class AdditionFSignaturePartCalculator : BaseFSignaturePartCalculator
    {
        public AdditionFSignaturePartCalculator(IFSignatureCalculatorFactory calculatorFactory, IFSignatureFactory signatureFactory)
                : base(calculatorFactory, signatureFactory)
        { }

        public override IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup)
        {
            // result
            IFSignatureValue sigValue = this.FSignatureFactory.CreateFSignatureValue(0);

            // current calculated crc (changes during process)
            IFSignatureCrc currSigValue = this.FSignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            // calculate all parts
            foreach (IFSignaturePartCalculatable elem in part.Parts)
            {
                // Begin runs before every child, so each addend covers only that child's
                // contribution. CurrentValue is read after End rather than End's return value, and
                // ref lets a child swap the CRC object that the following calls use.
                currSigValue.CalcFuncSigCRC_Begin();
                elem.AddCalculationValue(this.CalculatorFactory, signatureTypeGroup, ref currSigValue);
                currSigValue.CalcFuncSigCRC_End(part.MayHaveZeroValue);

                sigValue.Add(currSigValue.CurrentValue);
            }
            return sigValue;
        }
    }
}
