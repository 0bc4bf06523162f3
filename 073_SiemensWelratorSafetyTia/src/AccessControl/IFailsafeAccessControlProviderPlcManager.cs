/*
 * Per-PLC access control: suspends and resumes notifications, reads or sets the AccessRight login
 * state, and logs in with a working context to get an AccessRight. Implementations are disposable.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlProviderPlcManager : System.IDisposable
    {
        void SuspendNotifications();

        void ResumeNotifications();

        AccessRight GetCurrentRights();

        void SetLoginState(AccessRight accessRight);

        AccessRight Login(IWorkingContext wc);
    }
}
