/*
 * Creates a handler for a shared object from its DeviceItemType and three flags: isPdev,
 * isModuleHandled and isPropagateActivated.
 */
using Siemens.Automation.UI.Controls.Abstraction.Configuration.Result;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Handler;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Factory
{
    internal interface IPISDDeviceItemHandlerFactory
    {
        IPISDDeviceItemHandler Create(ICoreObject sharedObject, DeviceItemType type, bool isPdev, bool isModuleHandled, bool isPropagateActivated);
    }
}
