// Stand-in for the host framework: the options of saving a project.
namespace Siemens.Automation.ProjectManager
{
    public class SaveProjectParams
    {
        /// <summary>Save without asking or reporting to the user.</summary>
        public bool Silent { get; set; }
    }
}
