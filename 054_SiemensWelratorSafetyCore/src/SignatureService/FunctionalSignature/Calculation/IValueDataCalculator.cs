/*
 * Feeds collected value data into a CRC calculator. The calculator is passed by ref, so an
 * implementation may replace it with another instance that the caller then continues with.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IValueDataCalculator
    {
        void Calculate(IFSignatureFactory fSignatureFactory, IValueDatas valueDatas, ref IFSignatureCrc signatureCrc);
    }

}
