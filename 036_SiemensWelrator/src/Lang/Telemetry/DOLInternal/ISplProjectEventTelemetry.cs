using Siemens.Automation.Basics;
using Siemens.Automation.ProjectManager;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// This interface knows to analyze the passed project and pass on the gathered information to the SplProjectEvent
    /// as ETW logging event.
    /// </summary>
    internal interface ISplProjectEventTelemetry
    {
        /// <summary>
        /// Gathers all consumed project data and calls the according logging method.
        /// </summary>
        /// <param name="project">the to be analyzed project.</param>
        void LogProjectInformation(ITiaProject project);
    }
}
