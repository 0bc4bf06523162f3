// Stands in for the host framework's Siemens.Automation.ProjectManager.ProjectFolderArchitecture.
namespace Siemens.Automation.ProjectManager
{
    public static class ProjectFolderArchitecture
    {
        public const string UserFolder = "UserFiles";

        /// <summary>The project's system folder, its data folder below it, and the folder of intermediate files.</summary>
        public const string SysFolder = "System";

        public const string DataName = "Data";

        public const string IntermediateFolder = "IM";
    }
}
