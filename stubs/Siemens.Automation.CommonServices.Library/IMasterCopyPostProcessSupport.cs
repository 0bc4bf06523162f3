// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IMasterCopyPostProcessSupport, as the PLC languages name it: names the package containers a master copy needs besides and processes the contents of a master copy after they were created.
using System.Collections.Generic;
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.Automation.CommonServices.Library
{
    public interface IMasterCopyPostProcessSupport
    {
        IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IMasterCopy masterCopy, IEnumerable<IPackageContainer> currentPackageContainers);

        void PostProcessContents(IEnumerable<object> masterCopyContents);
    }
}
