/*
 * Navigates between IO connectors, head modules, IO devices and redundant partners. It also
 * answers the yes/no questions (already assigned, R1 capable, redundant PLC) that match the flags
 * in the aspect DTOs.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    internal interface IBLAspectBuilderHelper
    {
        ICoreObject GetIODevice(ICoreObject headModule);

        ICoreObject GetHeadModule(ICoreObject ioConnector);

        bool IsAlreadyAssigned(ICoreObject ioConnector);

        bool IsR1CapableDevice(ICoreObject headModule);

        ICoreObject GetRedundantPartner(ICoreObject headModule);

        ICoreObject GetRedundantPartnerIoConnector(ICoreObject ioConnector);

        bool IsRedundantPlc(ICoreObject plcIoConnector);
    }
}
