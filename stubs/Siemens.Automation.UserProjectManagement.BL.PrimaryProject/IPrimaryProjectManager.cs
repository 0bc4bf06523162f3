// Stands in for the host framework's Siemens.Automation.UserProjectManagement.BL.PrimaryProject interface IPrimaryProjectManager, as the PLC languages name it.
namespace Siemens.Automation.UserProjectManagement.BL.PrimaryProject
{
    public interface IPrimaryProjectManager
    {
        event System.EventHandler<Siemens.Automation.ProjectManager.TiaProjectEventArgs> ProjectOpened;

        event System.EventHandler ProjectClosed;
    }
}
