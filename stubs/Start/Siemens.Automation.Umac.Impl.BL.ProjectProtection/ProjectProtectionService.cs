// Stands in for the host framework's project protection service as a DLC of the project's context (the id
// Siemens.Automation.Umac.Impl.BL.ProjectProtection.ProjectProtectionService): the framework's stand-in of the
// service, served under that id. The start's project has no protection set.
using Siemens.Automation.Basics;

namespace Siemens.Automation.Umac.Impl.BL.ProjectProtection
{
    [DlcServiceId("Siemens.Automation.Umac.Impl.BL.ProjectProtection.ProjectProtectionService")]
    public sealed class ProjectProtectionService : Siemens.Automation.Umac.BL.ProjectProtection.ProjectProtectionService, IDlc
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
