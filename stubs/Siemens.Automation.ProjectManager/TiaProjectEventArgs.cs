// Stands in for the host framework's Siemens.Automation.ProjectManager event data TiaProjectEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ProjectManager
{
    public class TiaProjectEventArgs : System.EventArgs
    {
        public TiaProjectEventArgs(ITiaProject tiaProject)
        {
            TiaProject = tiaProject;
        }

        /// <summary>The project the event is about.</summary>
        public ITiaProject TiaProject { get; }
    }
}
