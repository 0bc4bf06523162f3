/*
 * Notificator for non-classic CPUs that resets the signature by zeroing the CPU's own signature
 * properties.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class PlusOverallSignatureNotificator : BaseOverallSignatureNotificator
    {
        public PlusOverallSignatureNotificator(IChangeListenerBlFactory changeListenerBlFactory, IFCpu cpu) :
            base(changeListenerBlFactory, cpu)
        {
            Initialize(cpu);
        }

        protected override void ResetOverallSignature()
        {
            // Only a compiled nonzero signature is cleared, so repeated resets after the first
            // leave the CPU untouched.
            if (Cpu.IsValid && Cpu.FailsafeProgram.HasCompilationInfo && Cpu.FailsafeProgram.OverallSignature != 0)
            {
                Cpu.FailsafeProgram.OverallSignature = 0;
                Cpu.FunctionalSoftwareSignatureActual = 0;
            }
        }
    }
}
