/*
 * Lists the parts of a device that can be blamed for making its domain's data dirty.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>What of a device made its domain's data dirty (see IDomainDirtyFlag.SetGuiltyDevice).</summary>
    public enum GuiltyPart
    {
        /// <summary>
        /// The members have no explicit values, so they count from 0 in declaration order, and
        /// inserting one renumbers every member after it.
        /// </summary>
        AddressLayout,
        AreaMapping,
        CommunicationInterfaceSubmodule,
        Context,
        Device,
        DeviceSendClockFactor,
        DeviceUpdateTime,
        FrameId,
        IOController,
        Netto,
        OREP_L1_9_IRT_OPTION,
        PnDecentralInterface,
        PnDecentralUpdateTimeMode,
        PnDecentralWatchdogFactor,
        SendClock,
        UpdateTime,
        WatchdogFactor
    }
}
