// Stand-in for the host framework: Siemens.Automation.CommonServices.ReleaseManagement class
// ProjectVersionChangedEventArgs, the arguments of the event that the project's version (the version it is compatible
// with) changed.
using System;

namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public class ProjectVersionChangedEventArgs : EventArgs
    {
        public ProjectVersionChangedEventArgs(Version currentProjectVersion)
        {
            CurrentProjectVersion = currentProjectVersion;
        }

        public Version CurrentProjectVersion { get; }
    }
}
