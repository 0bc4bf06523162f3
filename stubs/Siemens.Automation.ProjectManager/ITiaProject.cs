// Stands in for the host framework's Siemens.Automation.ProjectManager.ITiaProject.
namespace Siemens.Automation.ProjectManager
{
    public interface ITiaProject
    {
        string DirectoryPath { get; }
        string Name { get; }
    }
}
