// Stands in for the host framework's primary project manager (the service behind IPrimaryProjectManager): the start
// keeps its one project context open while it runs, so no project is opened or closed and none is the primary one.
namespace Siemens.Automation.UserProjectManagement.BL.PrimaryProject
{
    public sealed class PrimaryProjectManager : IPrimaryProjectManager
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
    }
}
