/*
 * Signature calculator that computes the functional signatures of one F object.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    interface IPlainFunctionalSignatureCalculator : ISignatureCalculator
    {
        IFunctionalSignatures CalculateFunctionalSignatures(IFObject fObject);
    }
}
