// Stand-in for the host framework: the options of closing a project.
namespace Siemens.Automation.ProjectManager
{
    public class CloseProjectParams
    {
        /// <summary>Close without asking or reporting to the user.</summary>
        public bool Silent { get; set; }
    }
}
