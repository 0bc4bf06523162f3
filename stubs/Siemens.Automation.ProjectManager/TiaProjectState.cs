// Stands in for the host framework's project manager: whether a project is open or closed.
namespace Siemens.Automation.ProjectManager
{
    public enum TiaProjectState
    {
        Closed,
        Open,
    }
}
