/*
 * Creates the per-PLC access control manager from a failsafe CPU, a transaction handling object
 * and a login-state notification. The factory is itself IDisposable.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlProviderFactory : System.IDisposable
    {
        IFailsafeAccessControlProviderPlcManager CreateFailsafeAccessControlProviderPlcManager(
            IFCpu plc,
            IFailsafeAccessControlTransactionHandling failsafeAccessControlTransactionHandling,
            ILoginStateChangedNotification loginStateChangedNotification);
    }
}
