/*
 * IO communication modes stored as uint; NoAssignment is zero and the default value.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    public enum IOCommunicationMode : uint
    {
        NoAssignment,
        IODevice,
        IODeviceS1,
        IODeviceS2,
        IODeviceR1,
        IODeviceLevelH2,
        MixedMode,
        Unspecified
    }
}
