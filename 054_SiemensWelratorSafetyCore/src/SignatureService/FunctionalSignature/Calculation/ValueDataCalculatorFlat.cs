/*
 * Calculator the block factory picks for versions other than 1 to 3. It folds nested value data
 * straight into the parent CRC instead of a separate sub-CRC. The end action is performed on the
 * running CRC when RotateCrc is set, and a non-zero compensation value is fed in as one more value
 * instead of being XORed.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class ValueDataCalculatorFlat : ValueDataCalculator
    {
        protected override void CalculateSubCrc(IFSignatureFactory fSignatureFactory, IValueDatas subDatas, string memberDescriptionInfoData, ref IFSignatureCrc signatureCrc)
        {
            Calculate(fSignatureFactory, subDatas, ref signatureCrc);

            if (subDatas.RotateCrc)
            {
                signatureCrc.PerformEndAction(false);
            }

            if (subDatas.CompensationValue > 0)
            {
                signatureCrc.CalcFuncSigCRC_NextValue(subDatas.CompensationValue);
            }
        }
    }
}
