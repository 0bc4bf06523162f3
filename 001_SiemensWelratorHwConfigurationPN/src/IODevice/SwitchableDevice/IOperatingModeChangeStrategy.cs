/*
 * One operating-mode change action, run through a single parameterless HandleChange call.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    internal interface IOperatingModeChangeStrategy
    {
        void HandleChange();
    }
}
