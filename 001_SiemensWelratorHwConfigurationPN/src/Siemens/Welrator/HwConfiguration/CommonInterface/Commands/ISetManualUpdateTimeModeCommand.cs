namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Switches IO devices of a master system to a manually set update time.</summary>
    public interface ISetManualUpdateTimeModeCommand : IBaseCommand
    {
        ISetManualUpdateTimeModeCommandItem AddSetManualUpdateTimeModeCommandItem(ICoreObject ioDeviceInterface, ICoreObject ioSystem, long updateTimeToSet = long.MaxValue);
    }
}
