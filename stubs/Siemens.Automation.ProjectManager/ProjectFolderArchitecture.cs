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

        /// <summary>The folder of a project's additional files (050 keeps the library blocks' persisted B-signatures there).</summary>
        public const string AdditionalFolder = "AdditionalFiles";
    }
}
