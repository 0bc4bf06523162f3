// Stand-in for the host framework: the options of opening the project at a path.
namespace Siemens.Automation.ProjectManager
{
    public class OpenProjectParams
    {
        public OpenProjectParams(string projectPath)
        {
            ProjectPath = projectPath;
        }

        public string ProjectPath { get; }

        /// <summary>How the project is opened: read only or for writing.</summary>
        public TiaProjectAccess Access { get; set; }

        /// <summary>Open without asking or reporting to the user.</summary>
        public bool Silent { get; set; }
    }
}
