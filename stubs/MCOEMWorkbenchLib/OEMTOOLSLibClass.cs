// Stands in for the workbench COM tools library of the motion-control engineering host (no registry
// serves it): finds the device a technology object of the host's project belongs to. The host's project
// is not here, so no father device is found and the id passed in stays as it is.
using System;

namespace MCOEMWorkbenchLib
{
    public class OEMTOOLSLibClass
    {
        public void FindFatherDevice(IMCOEM_SnapInHost snapInHost, Guid objectId, ref Guid fatherDeviceId)
        {
        }
    }
}
