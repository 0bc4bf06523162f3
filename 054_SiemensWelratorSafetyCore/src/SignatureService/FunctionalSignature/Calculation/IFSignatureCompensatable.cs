/*
 * Accepts compensation values keyed by signature type and offers a reload of the compensation
 * values.
 */
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Makeable compensatable with values
    /// </summary>
    interface IFSignatureCompensatable
    {
        void DefineCompensationValue(FSignatureType type, IFSignatureValue value);

        void ReloadCompensationValues();
    }
}
