// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IMasterCopyConvertSupport, as the PLC languages name it: converts the master copies it is responsible for and names the package containers they need besides.
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.Automation.CommonServices.Library
{
    public interface IMasterCopyConvertSupport
    {
        bool IsResponsible(IMasterCopy masterCopy);

        bool ConvertMasterCopy(IMasterCopy masterCopy, IMasterCopyConvertReinitializer masterCopyConvertReinitializer, out MultilingualText convertFailureMessage);

        IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IMasterCopy masterCopy, IEnumerable<IPackageContainer> currentPackageContainers);
    }
}
