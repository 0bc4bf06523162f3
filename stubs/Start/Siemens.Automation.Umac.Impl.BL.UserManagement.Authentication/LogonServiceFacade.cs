// Stands in for the host framework's logon service of the user management as a DLC of the project's context (the id
// Siemens.Automation.Umac.Impl.BL.UserManagement.Authentication.LogonServiceFacade, by which the safety parts resolve
// ILogonServiceFacade): the framework's stand-in of the service, served under that id. The start's project is not
// protected, so nobody signs in through the user management: no user until one is signed in.
using Siemens.Automation.Basics;

namespace Siemens.Automation.Umac.Impl.BL.UserManagement.Authentication
{
    [DlcServiceId("Siemens.Automation.Umac.Impl.BL.UserManagement.Authentication.LogonServiceFacade")]
    public sealed class LogonServiceFacade : Siemens.Automation.Umac.BL.UserManagement.Authentication.LogonServiceFacade, IDlc
    {
        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext) => this;
    }
}
