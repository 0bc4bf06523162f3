using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    /// <summary>
    /// Resets the persisted overall signature of the fail-safe program of an F-CPU.
    /// </summary>
    internal class OverallSignatureHandler : IOverallSignatureHandler
    {
        public void Reset(IFCpu fCpu)
        {
            if (fCpu.IsValid)
            {
                // Only a compiled program with a nonzero signature is written, which avoids a
                // needless change when it is already zero.
                if (fCpu.FailsafeProgram.HasCompilationInfo && fCpu.FailsafeProgram.OverallSignature != 0)
                {
                    fCpu.FailsafeProgram.OverallSignature = 0;
                }
            }
        }
    }
}
