/*
 * Subscribe and Unsubscribe take the same CPU and handler for overall-signature changes; Suspend
 * and Resume form a pair for consistency-changed events per F-CPU.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.ConsistencyCheckService;

public interface IOverallSignatureEvent
{
    void SubscribeOverallSignatureChanged(IFCpu cpu, EventHandler<FailsafeSignatureEventArgs> eventHandler);
    void UnsubscribeOverallSignatureChanged(IFCpu cpu, EventHandler<FailsafeSignatureEventArgs> eventHandler);
    void SuspendConsistencyChangedEvent(IFCpu cpu);
    void ResumeConsistencyChangedEvent(IFCpu cpu);
}
