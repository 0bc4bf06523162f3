/*
 * Declares a disposable public manager that returns the ISignatureCalculator for a given CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    public interface IOverallSignatureCalculatorManager : System.IDisposable
    {
        ISignatureCalculator GetSignatureCalculator(ICpuBase cpu);
    }
}
