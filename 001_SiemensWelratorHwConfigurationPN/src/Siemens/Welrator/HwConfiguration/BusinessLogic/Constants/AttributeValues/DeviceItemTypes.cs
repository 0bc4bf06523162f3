/*
 * Lists the device item kinds with explicit numbers from 0 to 16; HeadModule and Headmodule, like
 * InterfaceSubmodule and Interfacesubmodule, differ only in case yet hold different values (1 and
 * 2, 3 and 4).
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Device Item Types attribute.</summary>
    public enum DeviceItemTypes
    {
        GSD = 0,
        HeadModule = 1,
        Headmodule = 2,
        InterfaceSubmodule = 3,
        Interfacesubmodule = 4,
        Module = 5,
        Plc = 6,
        Port = 7,
        Rack = 8,
        Submodule = 9,
        VirtualModule = 10,
        VirtualSubmodule = 11,
        IoDevice = 12,
        MicchModule = 13,
        ModularProfinetIoDevice = 14,
        ProfinetIoDevice = 15,
        FunctionModule = 16
    }
}
