/*
 * Extends the signature calculator with a calculation from an F-object and a given signature part.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FccSignature
{
    internal interface IFccCalculator : ISignatureCalculator
    {
        uint Calculate(IFObject fObject, uint signaturePart);
    }
}
