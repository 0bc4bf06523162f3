// Stands in for the host framework's primary project manager (the service behind IPrimaryProjectManager, a DLC of the
// framework under its class's name, as 073's safety global settings load it): the start keeps its one project context
// open while it runs, so no project is opened or closed and none is the primary one.
namespace Siemens.Automation.UserProjectManagement.BL.PrimaryProject
{
    [Siemens.Automation.Basics.DlcServiceId("Siemens.Automation.UserProjectManagement.BL.PrimaryProject.PrimaryProjectManager")]
    public sealed class PrimaryProjectManager : IPrimaryProjectManager, Siemens.Automation.Basics.IDlc
    {
        public Siemens.Automation.ProjectManager.ITiaProject PrimaryProject => null;

        public event System.EventHandler<Siemens.Automation.ProjectManager.TiaProjectEventArgs> ProjectOpened
        {
            add { }
            remove { }
        }

        public event System.EventHandler ProjectClosed
        {
            add { }
            remove { }
        }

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

        public void Detach()
        {
            WorkingContext = null;
        }

        /// <summary>The start keeps one project manager.</summary>
        public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext) => this;
    }
}
