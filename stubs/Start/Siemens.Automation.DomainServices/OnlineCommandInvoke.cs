// Stands in for the host framework's online command invoker (the DLC Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke):
// runs the online commands one at a time, each on the calling thread.
using System;
using Siemens.Automation.Basics;
using Start.Entries;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke")]
    public sealed class OnlineCommandInvoke : ServiceDlc, IOnlineCommandInvoke
    {
        readonly object m_Lock = new object();

        public void Invoke(Action action)
        {
            lock (m_Lock)
            {
                action();
            }
        }

        public object Invoke(Delegate method, params object[] args)
        {
            lock (m_Lock)
            {
                return method.DynamicInvoke(args);
            }
        }
    }
}
