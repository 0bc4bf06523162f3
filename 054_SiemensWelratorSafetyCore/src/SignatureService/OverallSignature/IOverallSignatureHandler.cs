/*
 * Declares a single Reset operation scoped to one F-CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal interface IOverallSignatureHandler
    {
        void Reset(IFCpu fCpu);
    }
}
