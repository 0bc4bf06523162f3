// Stand-in for the host framework: Siemens.Automation.CommonServices.ReleaseManagement interface
// IProjectCompatibilityServiceEvents, the events of the project compatibility service: the project's version changed.
using System;

namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IProjectCompatibilityServiceEvents
    {
        event EventHandler<ProjectVersionChangedEventArgs> ProjectVersionChanged;
    }
}
