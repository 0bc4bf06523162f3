// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class DependencyIdentifierValue, as the parts
// name it: what a library type version stores for one of its dependencies: the guid of the dependency's version and
// the additional information (the visible part's name and role) the PLC languages keep with it.
using System;

namespace Siemens.Automation.CommonServices.Library
{
    public class DependencyIdentifierValue
    {
        public DependencyIdentifierValue(Guid dependencyVersionGuid, string additionalDependencyInfo)
        {
            DependencyVersionGuid = dependencyVersionGuid;
            AdditionalDependencyInfo = additionalDependencyInfo;
        }

        public Guid DependencyVersionGuid { get; }

        public string AdditionalDependencyInfo { get; }
    }
}
