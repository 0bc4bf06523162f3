namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Adapts the watchdog factors of the IO devices of a subnet automatically.</summary>
    public interface IAutomaticWatchdogAdaptionCommand : IBaseCommand
    {
        IAutomaticWatchdogAdaptionCommandItem AddAutomaticWatchdogAdaptionCommandItem(ICoreObject subnet);
    }
}
