// Stands in for the host framework's Siemens.Automation.UserProjectManagement.BL.PrimaryProject interface IPrimaryProjectManager, as the PLC languages name it.
namespace Siemens.Automation.UserProjectManagement.BL.PrimaryProject
{
    public interface IPrimaryProjectManager
    {
        /// <summary>The project open as the primary one; null for none.</summary>
        Siemens.Automation.ProjectManager.ITiaProject PrimaryProject { get; }
    }
}
