/*
 * Two entry points signal that the redundancy mode may have changed, one starting from a head
 * module and one from a device connector.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal interface IRedundancyModeChangeNotifier
    {
        void OnRedundancyModeChangePossibleOnHeadModule(IConfigBase headModule);
        void OnRedundancyModeChangePossibleOnConnector(ICoreObject ioDeviceConnector);
    }
}
