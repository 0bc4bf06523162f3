// Stand-in for the host framework: its access control check, which asks whether the user signed in to the project holds a
// right. Here no one is signed in: every check fails, and CheckAndThrow throws as for a missing login. A DLC under the id
// of the framework's user management, by which the safety group's UMAC service loads it.
namespace Siemens.Automation.CommonServices.AccessControl
{
    [Siemens.Automation.Basics.DlcServiceId("Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlCheckFacade")]
    public class AccessControlCheckFacade : IAccessControlCheckFacade, Siemens.Automation.Basics.IDlc
    {
        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public Siemens.Automation.Basics.PreDetachResults CanUnload => Siemens.Automation.Basics.PreDetachResults.Allow;

        public bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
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

        public void Detach() => WorkingContext = null;

        public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            var clone = new AccessControlCheckFacade();
            clone.Attach(workingContext);
            return clone;
        }

        public bool Check(string operation) => false;

        public void CheckAndThrow(string operation)
        {
            throw new AccessControlCheckFailedDueToMissingLoginException();
        }
    }
}
