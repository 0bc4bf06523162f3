/*
 * Notificator for classic CPUs that resets the overall signature through the IFailsafeData
 * service.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class ClassicOverallSignatureNotificator : BaseOverallSignatureNotificator
    {
        private readonly IFailsafeData m_FailsafeData;

        internal ClassicOverallSignatureNotificator(IChangeListenerBlFactory changeListenerBlFactory, IFCpu cpu, IFailsafeData failsafeData) :
            base(changeListenerBlFactory, cpu)
        {
            if(failsafeData == null)
            {
                // Rejected before Initialize, so no listener is ever created for a notificator
                // without the service.
                throw new ArgumentNullException(nameof(failsafeData));
            }

            m_FailsafeData = failsafeData;
            // Initialize runs last so that m_FailsafeData is set before any listener callback can
            // reach ResetOverallSignature.
            Initialize(cpu);
        }

        protected override void ResetOverallSignature()
        {
            if (Cpu.IsValid)
            {
                m_FailsafeData.ResetOverallSignature(Cpu);
            }
        }
    }
}
