/*
 * Contract feeding collected value data into a CRC through the signature factory; the CRC is
 * passed by ref, so the implementation may replace it.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IValueDataCalculator
    {
        void Calculate(IFSignatureFactory fSignatureFactory, IValueDatas valueDatas, ref IFSignatureCrc signatureCrc);
    }
}
