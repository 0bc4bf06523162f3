/*
 * Creates or deletes an interface submodule's device connectors and controller connectors as four
 * separate calls that take no arguments and return nothing.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;

    internal interface IInterfaceSubmoduleWrapper
    {
        void CreateIoDeviceConnectors();

        void CreateIoControllerConnectors();

        void DeleteIoDeviceConnectors();

        void DeleteIoControllerConnectors();
    }
}
