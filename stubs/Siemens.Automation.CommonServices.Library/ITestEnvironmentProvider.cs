// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface ITestEnvironmentProvider:
// picks, from the project's devices, those a set of library versions can be tested on.
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library
{
    public interface ITestEnvironmentProvider
    {
        IEnumerable<IBrowsable> GetSupportedDevicesForTestEnvironment(IEnumerable<IBrowsable> availableDevicesInProject, IEnumerable<IVersionObject> versionObjects);
    }
}
