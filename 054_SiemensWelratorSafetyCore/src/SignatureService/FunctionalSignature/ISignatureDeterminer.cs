/*
 * Determines the signature, returning the F program element tree through an out parameter with a
 * bool result.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    interface ISignatureDeterminer
    {
        bool DetermineSignature(out IFProgramFETree fProgramFeTree);
    }
}
