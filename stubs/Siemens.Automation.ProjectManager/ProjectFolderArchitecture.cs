// Stands in for the host framework's Siemens.Automation.ProjectManager.ProjectFolderArchitecture.
namespace Siemens.Automation.ProjectManager
{
    public static class ProjectFolderArchitecture
    {
        public const string UserFolder = "UserFiles";
    }
}
